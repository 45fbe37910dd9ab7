namespace MelnoVex.Model.Blocks
{
    /// <summary>
    /// A page-break marker. It carries no content; the renderer emits a line break for it.
    /// </summary>
    public class PageBreakBlock : IDocumentBlock
    {
        /// <summary>
        /// The block carries no data, so every instance renders identically.
        /// </summary>
        public DocumentBlockKind Kind => DocumentBlockKind.PageBreak;

        /// <summary>
        /// The break itself has no content to split.
        /// </summary>
        public bool AllowPageBreakInside => false;
    }
}
