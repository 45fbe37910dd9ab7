namespace MelnoVex.Model.Blocks
{
    /// <summary>
    /// An image block - either an inline SVG markup string or a resource reference.
    /// </summary>
    public class ImageBlock : IDocumentBlock
    {
        public string InlineSvg { get; }

        /// <summary>Image resource key. Used when InlineSvg is empty.</summary>
        public string PictureKey { get; }

        public double Width { get; }
        public double Height { get; }
        public string Alt { get; }

        public ImageBlock(string inlineSvg, string pictureKey, double width = 0, double height = 0, string alt = null)
        {
            // InlineSvg may stay null; the renderer treats null and empty alike and then uses
            // PictureKey.
            InlineSvg = inlineSvg;
            PictureKey = pictureKey ?? string.Empty;
            Width = width;
            Height = height;
            Alt = alt;
        }

        public DocumentBlockKind Kind => DocumentBlockKind.Image;

        // Atomic visual unit — never split across a page break.
        public bool AllowPageBreakInside => false;
    }
}
