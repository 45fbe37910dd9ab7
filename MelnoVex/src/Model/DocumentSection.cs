using System;
using System.Collections.Generic;

namespace MelnoVex.Model
{
    /// <summary>
    /// An ordered, identified group of blocks (e.g. "intro", "quote", "results").
    /// </summary>
    public class DocumentSection
    {
        public string Id { get; }

        public IReadOnlyList<IDocumentBlock> Blocks { get; }

        public DocumentSection(string id, IReadOnlyList<IDocumentBlock> blocks)
        {
            // Null id and blocks are normalised, so a section always has a non-null Id and an
            // iterable Blocks list.
            Id = id ?? string.Empty;
            Blocks = blocks ?? Array.Empty<IDocumentBlock>();
        }
    }
}
