/*
 * Typesets a comparison of two values joined by an operator, with an optional localized suffix.
 * Value and Symbol concatenate the left side, the operator and the right side. UnitAbbreviation
 * restates both sides as number and unit, reading through any side that is itself an inline
 * equation to that equation's result. GetStringEquation adds this third part only when at least
 * one side is such an equation.
 */
using MelnoVex.Interfaces;
using MelnoVex.Model;

namespace MelnoVex
{
    public class DocumentInequationInLine : DocumentEquation
    {
        protected readonly IDocumentValue _lefthSideEquation;
        protected readonly IDocumentValue _rigthSideEquation;
        protected readonly IDocumentOperator _documentOperator;
        private readonly LocalizedString? _suffix;

        public DocumentInequationInLine(IDocumentValue leftSideEquation, IDocumentOperator documentOperator, IDocumentValue rigthSideEquation, LocalizedString? suffix = default(LocalizedString?))
        {
            _lefthSideEquation = leftSideEquation;
            _rigthSideEquation = rigthSideEquation;
            _documentOperator = documentOperator;
            _suffix = suffix;
        }

        #region Properties

        public override string Value => _lefthSideEquation.Value + _documentOperator.Value + _rigthSideEquation.Value;

        public override string Symbol => _lefthSideEquation.Symbol + _documentOperator.Symbol + _rigthSideEquation.Symbol;

        public override string UnitAbbreviation
        {
            get
            {
                // A side that is a DocumentEquationInLine contributes its result's value and unit
                // instead of its own, so the four branches cover both, neither, right only and
                // left only. The operator's Symbol, not its Value, sits between the two halves.
                var rightIsEquation = _rigthSideEquation is DocumentEquationInLine;
                var leftIsEquation = _lefthSideEquation is DocumentEquationInLine;

                var unitSpace = Symbols.NumberUnitSpace;

                if (rightIsEquation && leftIsEquation)
                {
                    var right = _rigthSideEquation as DocumentEquationInLine;
                    var left = _lefthSideEquation as DocumentEquationInLine;

                    return $"{left.Result.Value}{unitSpace}{UnitOf(left.Result)}{_documentOperator.Symbol}{right.Result.Value}{unitSpace}{UnitOf(right.Result)}";
                }
                else if (!rightIsEquation && !leftIsEquation)
                {
                    return $"{_lefthSideEquation.Value}{unitSpace}{UnitOf(_lefthSideEquation)}{_documentOperator.Symbol}{_rigthSideEquation.Value}{unitSpace}{UnitOf(_rigthSideEquation)}";
                }
                else if (rightIsEquation)
                {
                    var right = _rigthSideEquation as DocumentEquationInLine;

                    return $"{_lefthSideEquation.Value}{unitSpace}{UnitOf(_lefthSideEquation)}{_documentOperator.Symbol}{right.Result.Value}{unitSpace}{UnitOf(right.Result)}";
                }
                else
                {
                    var left = _lefthSideEquation as DocumentEquationInLine;

                    return $"{left.Result.Value}{unitSpace}{UnitOf(left.Result)}{_documentOperator.Symbol}{_rigthSideEquation.Value}{unitSpace}{UnitOf(_rigthSideEquation)}";
                }
            }
        }

        /// <summary>
        /// Only DocumentValue instances carry a unit here; any other value gives an empty string.
        /// </summary>
        private static string UnitOf(IDocumentValue value) => (value as DocumentValue)?.UnitAbbreviation ?? string.Empty;

        public double ConvertedValue => 0;

        #endregion

        #region Methods

        /// <summary>
        /// Comparisons always report themselves as converted, so they never mark a block as
        /// conditional.
        /// </summary>
        public override bool CheckItselfConverted()
        {
            return true;
        }

        public override string GetStringEquation()
        {
            var rightIsEquation = _rigthSideEquation is DocumentEquationInLine;
            var leftIsEquation = _lefthSideEquation is DocumentEquationInLine;

            // A side that is an inline equation yields symbol, value and unit restatement
            // separated by the formatted semicolon, while two plain sides stop after the value.
            var baseEquation = !rightIsEquation && !leftIsEquation
                ? Symbol + Symbols.FormattedSemicolon + Value
                : Symbol + Symbols.FormattedSemicolon + Value + Symbols.FormattedSemicolon + UnitAbbreviation;

            if (_suffix != null)
            {
                // The suffix is appended as TeX: a thin space, then upright text with a leading
                // dash, taken from the LocalizedString's own Value.
                return baseEquation + "\\;" + $"\\text{{- {_suffix.Value.Value}}}";
            }

            return baseEquation;
        }
        #endregion
    }
}
