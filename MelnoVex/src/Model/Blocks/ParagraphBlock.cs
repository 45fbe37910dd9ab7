using MelnoVex.Model;

namespace MelnoVex.Model.Blocks
{
    /// <summary>
    /// A simple text paragraph with an optional CSS class.
    /// </summary>
    public class ParagraphBlock : IDocumentBlock
    {
        public LocalizedString Text { get; }

        public string CssClass { get; }

        /// <summary>True if the paragraph should emit the metadata wrapper div. Rarely used.</summary>
        public bool IncludeMetadata { get; }

        public ParagraphBlock(LocalizedString text, string cssClass = null, bool includeMetadata = false)
        {
            // LocalizedString is a struct; a default value renders as nothing.
            Text = text;
            CssClass = cssClass;
            // IncludeMetadata is not used by the HTML renderer.
            IncludeMetadata = includeMetadata;
        }

        public DocumentBlockKind Kind => DocumentBlockKind.Paragraph;

        // Atomic unit: a paragraph renders as one <p> and is never split across a page break.
        public bool AllowPageBreakInside => false;
    }
}
