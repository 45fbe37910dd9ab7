using System;
using System.Collections.Generic;

namespace MelnoVex.Model.Blocks
{
    /// <summary>
    /// A two-column content block. The left and right sides are independent sub-graphs of
    /// child blocks; <see cref="LeftHeader"/> and <see cref="RightHeader"/> are optional parallel
    /// header sub-graphs that are rendered above the corresponding column.
    /// Any combination of empty sides is representable.
    /// </summary>
    public class ContentBlock : IDocumentBlock
    {
        /// <summary>Ordered child blocks for the left column body. May be empty.</summary>
        public IReadOnlyList<IDocumentBlock> Left { get; }

        /// <summary>Ordered child blocks for the right column body. May be empty.</summary>
        public IReadOnlyList<IDocumentBlock> Right { get; }

        /// <summary>Optional header sub-graph rendered above the left column. May be empty.</summary>
        public IReadOnlyList<IDocumentBlock> LeftHeader { get; }

        /// <summary>Optional header sub-graph rendered above the right column. May be empty.</summary>
        public IReadOnlyList<IDocumentBlock> RightHeader { get; }

        /// <summary>
        /// Optional layout configuration with the left/right column widths. When null, the renderer
        /// falls back to its default configuration.
        /// </summary>
        public ContentBlockConfig Config { get; }

        public ContentBlock(
            IReadOnlyList<IDocumentBlock> left,
            IReadOnlyList<IDocumentBlock> right,
            IReadOnlyList<IDocumentBlock> leftHeader = null,
            IReadOnlyList<IDocumentBlock> rightHeader = null,
            ContentBlockConfig config = null)
        {
            // Every side is normalised to an empty list, so the renderer can count items without
            // null checks.
            Left = left ?? Array.Empty<IDocumentBlock>();
            Right = right ?? Array.Empty<IDocumentBlock>();
            LeftHeader = leftHeader ?? Array.Empty<IDocumentBlock>();
            RightHeader = rightHeader ?? Array.Empty<IDocumentBlock>();
            // Config stays null here; the renderer chooses the default.
            Config = config;
        }

        public DocumentBlockKind Kind => DocumentBlockKind.ContentBlock;

        // A content block is kept together: no page break inside it.
        public bool AllowPageBreakInside => false;
    }
}
