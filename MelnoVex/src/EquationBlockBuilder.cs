/*
 * Accumulates equations and their (code, clause) references, then renders them as one
 * EquationBlock. Subclasses add content through the AddEquation, AddVariables and AddReference
 * helpers, either in their constructors or in OnInitilize, which EnsureInitialized runs. ToBlock
 * first ensures initialization. It then joins every equation's string, converts HTML to TeX, marks
 * the block conditional if any equation fails its self-check, and attaches the collected
 * references.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MelnoVex.Interfaces;
using MelnoVex.Model;
using MelnoVex.Model.Blocks;

namespace MelnoVex
{
    [Obsolete("Use InlineEquationBlockBuilder or build IDocumentBlock directly + BlockHtmlRenderer.")]
    public abstract class EquationBlockBuilder
    {
        protected readonly IUnits _units;
        private bool _initialized;

        /// <summary>
        /// Rendered in insertion order; subclasses append to it directly as well as through
        /// AddEquation.
        /// </summary>
        protected List<DocumentEquation> equations = new List<DocumentEquation>();
        private readonly List<Tuple<string, string>> _references = new List<Tuple<string, string>>();

        protected EquationBlockBuilder(IUnits units)
        {
            _units = units;
        }

        protected virtual void OnInitilize()
        {
        }

        /// <summary>
        /// Equations are concatenated with no separator. This method and CheckItselfConverted do
        /// not run EnsureInitialized, so when called before ToBlock they miss anything OnInitilize
        /// adds.
        /// </summary>
        public virtual string GetStringEquation()
        {
            var stringEquations = new StringBuilder();

            foreach (var equation in equations)
            {
                stringEquations.Append(equation.GetStringEquation());
            }

            return stringEquations.ToString();
        }

        public virtual bool CheckItselfConverted()
        {
            // Stops at the first equation that fails; an empty list counts as converted.
            foreach (var equation in equations)
            {
                if (!equation.CheckItselfConverted())
                    return false;
            }

            return true;
        }

        protected void AddReference(string code, string clause)
        {
            _references.Add(new Tuple<string, string>(code, clause));
        }

        protected void AddReference(string clause)
        {
            // A clause given without a code is stored with an empty code.
            _references.Add(new Tuple<string, string>(string.Empty, clause));
        }

        protected void AddEquation(DocumentEquation equation)
        {
            equations.Add(equation);
        }

        protected void AddEquation(BuiltEquation builtEquation)
        {
            equations.Add(builtEquation.Equation);
            // A null reference list is skipped.
            if (builtEquation.References != null)
            {
                foreach (var reference in builtEquation.References)
                {
                    AddReference(reference.Item1, reference.Item2);
                }
            }
        }

        protected void AddEquation(InequalityBuilder builder)
        {
            // The builder is built against this builder's units, and its references are copied
            // only when it reports having any.
            var built = builder.BuildWithReferences(_units);
            equations.Add(built.Inequality);
            if (built.HasReferences)
            {
                foreach (var reference in built.References)
                {
                    AddReference(reference.Item1, reference.Item2);
                }
            }
        }

        protected void AddEquation(IntervalInequalityBuilder builder)
        {
            var built = builder.BuildWithReferences(_units);
            equations.Add(built.Equation);
            if (built.References != null)
            {
                foreach (var reference in built.References)
                {
                    AddReference(reference.Item1, reference.Item2);
                }
            }
        }

        protected void AddVariables(params VarValue[] vars)
        {
            equations.Add(new VariablesListEquation(_units, vars));
        }

        protected void EnsureInitialized()
        {
            if (_initialized) return;
            // The flag is set after the hook returns, so a hook that throws runs again on the next
            // call.
            OnInitilize();
            _initialized = true;
        }

        /// <summary>
        /// Works on the list passed in, not the accumulated equations, and puts the formatted
        /// semicolon after every item including the last; for example, A and B give A;B; with
        /// formatted semicolons.
        /// </summary>
        public string GetStringEquationUsingStringBuilder(List<DocumentEquation> equations)
        {
            var stringEquations = new StringBuilder();

            foreach (var equation in equations)
            {
                stringEquations.Append(equation.GetStringEquation() + Symbols.FormattedSemicolon);
            }

            return stringEquations.ToString();
        }

        /// <summary>
        /// Converts the accumulated (Code, Clause) tuples into <see cref="Reference"/> records. Returns null
        /// when no references have been added so the resulting block has a clean null-means-empty signal.
        /// </summary>
        protected List<Reference> CollectReferences()
        {
            if (_references == null || _references.Count == 0) return null;
            var converted = new List<Reference>(_references.Count);
            foreach (var tuple in _references)
            {
                converted.Add(new Reference(tuple.Item1, tuple.Item2));
            }

            return converted;
        }

        /// <summary>
        /// Produces an <see cref="IDocumentBlock"/> with the accumulated equation rendering. Subclasses that
        /// emit standard blocks (InequalityBlock, VariableListBlock) should override this to produce the
        /// typed block variant.
        /// </summary>
        public virtual IDocumentBlock ToBlock()
        {
            // Initialization must come first so that equations added in OnInitilize are included
            // in both the string and the conditional check.
            EnsureInitialized();
            var stringEquation = Symbols.ReplaceHtmlByTex(GetStringEquation());
            var containsConditionalEquations = !CheckItselfConverted();
            return new EquationBlock(
                stringEquation,
                containsConditionalEquations,
                CollectReferences(),
                mode: EquationBlock.DisplayMode.Full);
        }
        
    }
}
