/*
 * Renders a list of variable values as one inline TeX string and wraps it in a VariableListBlock.
 * Each constructor converts its input into equations up front. GetStringEquation separates those
 * equations with the formatted semicolon and may add a trailing semicolon. ToBlock turns the
 * recorded VarValue inputs into DocValue entries for the block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MelnoVex.Interfaces;
using MelnoVex.Model.Blocks;

namespace MelnoVex
{
    [Obsolete("Build IDocumentBlock (VariableListBlock) directly + BlockHtmlRenderer.")]
    public class InlineVariableListBlockBuilder : EquationBlockBuilder
    {
        private readonly bool addTrailingSemicolon;
        private readonly bool trailingSemicolonFormatted;

        /// <summary>
        /// Delegates with no trailing semicolon.
        /// </summary>
        public InlineVariableListBlockBuilder(IUnits units, params VarValue[] vars)
            :this (units, false, vars)
        {
        }

        /// <summary>
        /// The VarValue inputs, kept so ToBlock can describe each variable; the list stays empty
        /// when built from a BuiltExpression.
        /// </summary>
        private readonly List<VarValue> _varValues = new List<VarValue>();

        public InlineVariableListBlockBuilder(IUnits units, bool trailingSemicolon, params VarValue[] vars) : base(units)
        {
            addTrailingSemicolon = trailingSemicolon;
            trailingSemicolonFormatted = false;
            foreach (var variable in vars)
            {
                var documentValue = variable.ToDocumentValue(_units);
                equations.Add(new DocumentExpressValue(documentValue));
                _varValues.Add(variable);
            }
        }

        public InlineVariableListBlockBuilder(IUnits units, bool trailingSemicolon, bool formattedTrailingSemicolon, params VarValue[] vars) : base(units)
        {
            // Asking for a formatted trailing semicolon also turns the trailing semicolon on,
            // whatever trailingSemicolon says.
            addTrailingSemicolon = trailingSemicolon || formattedTrailingSemicolon;
            trailingSemicolonFormatted = formattedTrailingSemicolon;
            foreach (var variable in vars)
            {
                var documentValue = variable.ToDocumentValue(_units);
                equations.Add(new DocumentExpressValue(documentValue));
                _varValues.Add(variable);
            }
        }

        public InlineVariableListBlockBuilder(IUnits units, BuiltExpression builtExpression) : base(units)
        {
            addTrailingSemicolon = false;
            trailingSemicolonFormatted = false;
            // The whole expression becomes a single equation and its references are copied. No
            // variables are recorded, so the block's value list stays empty.
            equations.Add(builtExpression.Equation);
            foreach (var reference in builtExpression.References)
            {
                AddReference(reference.Item1, reference.Item2);
            }
        }

        public override string GetStringEquation()
        {
            var stringBuilder = new StringBuilder();

            foreach (var equation in equations)
            {
                // Separators go only between items. For example, two variables with a formatted
                // trailing semicolon give a;b; with every semicolon formatted, while the plain
                // option ends with a TeX semicolon instead.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(Symbols.FormattedSemicolon);
                }
                stringBuilder.Append(equation.GetStringEquation());
            }
            if (addTrailingSemicolon)
            {
                stringBuilder.Append(trailingSemicolonFormatted ? Symbols.FormattedSemicolon : Symbols.Semicolon.Tex);
            }

            return stringBuilder.ToString();
        }

        public override IDocumentBlock ToBlock()
        {
            EnsureInitialized();
            var stringEquation = Symbols.ReplaceHtmlByTex(GetStringEquation());
            var containsConditionalEquations = !CheckItselfConverted();
            var values = new List<Model.DocValue>(_varValues.Count);
            foreach (var v in _varValues)
            {
                values.Add(Model.DocValue.From(v));
            }
            // The trailing-semicolon flag is passed to the block as well as being already built
            // into the string.
            return new VariableListBlock(stringEquation, values, containsConditionalEquations, CollectReferences(), addTrailingSemicolon);
        }
    }
}
