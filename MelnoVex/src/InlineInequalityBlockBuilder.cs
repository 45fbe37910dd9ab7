/*
 * Builds an InequalityBlock from a built inequality, an inequality builder, an interval inequality
 * builder, or equations added later through the public AddEquation. ToBlock takes its text from
 * the first equation only. The consistency check and the collected references still cover every
 * equation that was added.
 */
using System;
using MelnoVex.Interfaces;
using MelnoVex.Model.Blocks;

namespace MelnoVex
{
    /// <summary>
    /// Renders only the first equation; any others still count toward CheckItselfConverted and
    /// contribute their references.
    /// </summary>
    [Obsolete("Build IDocumentBlock (InequalityBlock) directly + BlockHtmlRenderer.")]
    public class InlineInequalityBlockBuilder : EquationBlockBuilder
    {
        /// <summary>
        /// With no equations, ToBlock gives empty text, is not marked conditional because the base
        /// check passes on an empty list, and has a null reference list.
        /// </summary>
        public InlineInequalityBlockBuilder(IUnits units) : base(units)
        {
        }
        
        /// <summary>
        /// Public so that callers can add equations to an instance built with the units-only
        /// constructor.
        /// </summary>
        public void AddEquation(DocumentEquation equation)
        {
            // The base prefix is needed. This method hides the base overload with the same
            // signature, so an unqualified call would call itself without end.
            base.AddEquation(equation);
        }
        
        public InlineInequalityBlockBuilder(IUnits units, BuiltInequality builtInequality) : base(units)
        {
            // Inside this class, the call resolves to the public AddEquation, which forwards to
            // the base list.
            AddEquation(builtInequality.Inequality);
             
            // The references are gated by HasReferences rather than by a null check.
            if (builtInequality.HasReferences)
            {
                foreach(var reference in builtInequality.References)
                {
                    AddReference(reference.Item1, reference.Item2);
                }
            }
        }

        public InlineInequalityBlockBuilder(IUnits units, InequalityBuilder builder) : base(units)
        {
            // The inequality is built with this builder's units. This matches the base
            // AddEquation(InequalityBuilder) path.
            var built = builder.BuildWithReferences(_units);
            AddEquation(built.Inequality);
            if (built.HasReferences)
            {
                foreach(var reference in built.References)
                {
                    AddReference(reference.Item1, reference.Item2);
                }
            }
        }

        public InlineInequalityBlockBuilder(IUnits units, IntervalInequalityBuilder builder) : base(units)
        {
            var built = builder.BuildWithReferences(_units);
            // The interval result exposes Equation and References, and its references are
            // null-checked in the same way as in the base overload.
            AddEquation(built.Equation);
            if (built.References != null)
            {
                foreach(var reference in built.References)
                {
                    AddReference(reference.Item1, reference.Item2);
                }
            }
        }

        public override string GetStringEquation()
        {
            if (equations.Count == 0)
                return string.Empty;

            // Equations after the first are ignored in the output text.
            return equations[0].GetStringEquation();
        }

        public override IDocumentBlock ToBlock()
        {
            EnsureInitialized();
            var stringEquation = Symbols.ReplaceHtmlByTex(GetStringEquation());
            var containsConditionalEquations = !CheckItselfConverted();
            // Unlike the base ToBlock, this passes no display mode. CollectReferences gives null
            // when no references were added.
            return new InequalityBlock(stringEquation, containsConditionalEquations, CollectReferences());
        }
    }
}
