using System;
using System.Collections.Generic;

namespace MelnoVex.Model.Blocks
{
    /// <summary>
    /// A range / inequality expression block, written in LaTeX.
    /// </summary>
    public class InequalityBlock : IDocumentBlock
    {
        /// <summary>Raw LaTeX body without <c>$$...$$</c> wrapper, e.g. <c>1.5 &lt; d &lt; 6 \\text{ in}</c>.</summary>
        public string LatexBody { get; }

        /// <summary>True if the body contains an error and should be red.</summary>
        public bool HasError { get; }

        public IReadOnlyList<Reference> References { get; }

        public InequalityBlock(
            string latexBody,
            bool hasError = false,
            IReadOnlyList<Reference> references = null)
        {
            // As with equations, the body is sent to KaTeX unchanged and goes red when HasError is
            // set.
            LatexBody = latexBody ?? string.Empty;
            HasError = hasError;
            References = references ?? Array.Empty<Reference>();
        }

        public DocumentBlockKind Kind => DocumentBlockKind.Inequality;

        // Atomic unit: an inequality renders as ONE KaTeX block and is never split across a page break.
        public bool AllowPageBreakInside => false;
    }
}
