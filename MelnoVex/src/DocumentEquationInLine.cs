/*
 * Typesets an equation as the result symbol equal to the body, followed by the body's value and
 * then the result's value and unit. GetStringEquation joins Symbol, Value and UnitAbbreviation in
 * that order, and the display mode decides how much of the symbolic side and the leading equals
 * sign appear. CheckItselfConverted compares the evaluated result with the body, and
 * SpecialConstantEquation turns a failed comparison into their ratio.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using MelnoVex.Interfaces;
using MelnoVex.Model;

namespace MelnoVex
{
    public class DocumentEquationInLine : DocumentEquation
    {
        protected readonly IDocumentValue result;
        protected readonly IDocumentValue body;
        private readonly EquationDisplayMode _displayMode;

        public DocumentEquationInLine(IDocumentValue result, IDocumentValue body, EquationDisplayMode displayMode = EquationDisplayMode.Full)
        {
            this.result = result;
            this.body = body;
            _displayMode = displayMode;
        }

        #region Properties
        public override string Value => this.body != null
                                            ? _displayMode == EquationDisplayMode.Full
                                                ? Symbols.EqualWithMetadata + this.body.Value
                                                : this.body.Value
                                            : string.Empty;        

        public override string Symbol => _displayMode == EquationDisplayMode.AbbreviatedSymbol
                                             ? this.body.Symbol
                                             : this.result.Symbol + Symbols.Equal.Tex + this.body.Symbol;

        public IDocumentValue Result => this.result;

        public override string UnitAbbreviation
        {
            get
            {
                // Only a DocumentDoubleValue result supplies a unit; otherwise the abbreviation is
                // empty and the unit name is "NOUNIT".
                var documentDoubleValueResult = result as DocumentDoubleValue;
                var strResult = documentDoubleValueResult?.UnitAbbreviation ?? string.Empty;
                var unitName = documentDoubleValueResult?.Unit?.Name ?? "NOUNIT";
                var strUnitWidth = string.Empty;

                if (documentDoubleValueResult?.Unit != null)
                {
                    // The HTML symbol is entity-decoded and stripped of tags, so "m<sup>2</sup>"
                    // gives "m2", and "%" becomes the word "percent".
                    strUnitWidth = WebUtility.HtmlDecode(documentDoubleValueResult.Unit.HtmlSymbol);
                    strUnitWidth = Regex.Replace(strUnitWidth, "<[^>]+>", "");
                    if (strUnitWidth == "%")
                    {
                        strUnitWidth = "percent";
                    }
                }

                if (!string.IsNullOrEmpty(strResult))
                {
                    // The marker reads %{dt-u:width,dt-t:unit name}% and is followed by a newline
                    // and the abbreviation, all placed after the number and the unit space.
                    var resultEquation = string.Format("%{{{0}:{1},{2}:{3}}}%\n{4}", "dt-u", strUnitWidth, "dt-t", unitName, strResult);
                    return Symbols.EqualWithMetadata + result.Value + Symbols.NumberUnitSpace + resultEquation;
                }

                return Symbols.EqualWithMetadata + result.Value + Symbols.NumberUnitSpace;
            }
        }
        #endregion

        public override bool CheckItselfConverted()
        {
            if (this.body is IEvaluable leftHand && this.result is IEvaluable rightHand)
            {
                var resultValue = rightHand.ConvertedValue;
                var bodyValue = leftHand.ConvertedValue;
                var difference = Math.Abs(resultValue - bodyValue);
                // The difference is measured against the larger value: result 100 and body 100.5
                // give 0.5/100.5 ≈ 0.005, which is inside the 1% tolerance.
                var divisor = Math.Abs(resultValue > bodyValue ? resultValue : bodyValue);

                if (difference / divisor > 0.01)
                {
                    // A result of exactly 10 or 1000 with a body above 10 passes anyway, while
                    // result 1000 with body 1 still fails.
                    if (!((resultValue == 10 || resultValue == 1000) && bodyValue > 10))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public override string GetStringEquation()
        {
            return this.Symbol + this.Value + this.UnitAbbreviation;
        }

        public override double? SpecialConstantEquation()
        {
            if (!this.CheckItselfConverted())
            {
                if (this.result is IEvaluable rightHand && this.body is IEvaluable leftHand)
                {
                    // This is reached only after a failed check, so result 1000 and body 1 return
                    // 1000.
                    return rightHand.ConvertedValue / leftHand.ConvertedValue;
                }
            }
            return null;
        }
    }
}
