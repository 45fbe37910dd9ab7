/*
 * Wraps a single built equation, equation builder result or built expression, and copies its
 * references. The inherited ToBlock turns the joined text into a full-mode EquationBlock.
 */
using System;
using System.Text;
using MelnoVex.Interfaces;

namespace MelnoVex
{
    /// <summary>
    /// Joins its equations with the formatted semicolon between them and none at the ends.
    /// </summary>
    [Obsolete("Build IDocumentBlock (EquationBlock) directly + BlockHtmlRenderer.")]
    public class InlineEquationBlockBuilder: EquationBlockBuilder
    {
        /// <summary>
        /// The base AddEquation(BuiltEquation) overload skips a null reference list.
        /// </summary>
        public InlineEquationBlockBuilder(IUnits units, BuiltEquation builtEquation) : base(units)
        {
            AddEquation(builtEquation);
        }

        /// <summary>
        /// The builder is built with the units held by this instance, which the base constructor
        /// has already set.
        /// </summary>
        public InlineEquationBlockBuilder(IUnits units, EquationBuilder builder) : base(units)
        {
            AddEquation(builder.BuildWithReferences(_units));
        }

        public InlineEquationBlockBuilder(IUnits units, BuiltExpression builtExpression) : base(units)
        {
            AddEquation(builtExpression.Equation);
            // A null References list on builtExpression throws here, unlike the null-checked paths
            // elsewhere.
            foreach (var reference in builtExpression.References)
            {
                AddReference(reference.Item1, reference.Item2);
            }
        }

        public override string GetStringEquation()
        {
            // An empty list gives empty text, the same as the base class.
            if (equations.Count == 0)
                return string.Empty;

            var stringBuilder = new StringBuilder();
            // The separator goes before each equation after the first. For example, equations A, B
            // and C give A;B;C, with two separators and none at the ends.
            bool first = true;

            foreach (var equation in equations)
            {
                if (!first)
                    stringBuilder.Append(Symbols.FormattedSemicolon);

                stringBuilder.Append(equation.GetStringEquation());
                first = false;
            }

            return stringBuilder.ToString();
        }
    }
}
