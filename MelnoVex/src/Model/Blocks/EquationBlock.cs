using System;
using System.Collections.Generic;

namespace MelnoVex.Model.Blocks
{
    /// <summary>
    /// A single-line equation block. The renderer emits the raw LaTeX for client-side KaTeX rendering.
    /// </summary>
    public class EquationBlock : IDocumentBlock
    {
        /// <summary>
        /// The raw LaTeX body (without <c>$$...$$</c> wrapper).
        /// </summary>
        public string LatexBody { get; }

        /// <summary>
        /// True if the body contains an error and should be rendered in red.
        /// </summary>
        public bool HasError { get; }

        /// <summary>Optional normative references.</summary>
        public IReadOnlyList<Reference> References { get; }

        /// <summary>
        /// The values that enter this equation.
        /// </summary>
        public IReadOnlyList<DocValue> Variables { get; }

        /// <summary>
        /// The display mode selected for this equation.
        /// </summary>
        public DisplayMode Mode { get; }

        public EquationBlock(
            string latexBody,
            bool hasError = false,
            IReadOnlyList<Reference> references = null,
            IReadOnlyList<DocValue> variables = null,
            DisplayMode mode = DisplayMode.Full)
        {
            // A null body becomes an empty string, so KaTeX receives empty input rather than null.
            LatexBody = latexBody ?? string.Empty;
            HasError = hasError;
            References = references ?? Array.Empty<Reference>();
            Variables = variables ?? Array.Empty<DocValue>();
            // Mode, References and Variables are stored here but are not used when the block is
            // rendered to HTML.
            Mode = mode;
        }

        public DocumentBlockKind Kind => DocumentBlockKind.Equation;

        // Atomic unit: an equation renders as ONE KaTeX block and is never split across a page break.
        public bool AllowPageBreakInside => false;

        /// <summary>
        /// How the values of an equation are displayed.
        /// </summary>
        public enum DisplayMode
        {
            /// <summary>Symbol = Value + Unit (default).</summary>
            Full,

            /// <summary>Value only, no Unit.</summary>
            ValueOnly,

            /// <summary>Symbol only.</summary>
            AbbreviatedSymbol
        }
    }
}
