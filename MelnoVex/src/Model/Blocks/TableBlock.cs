using System;
using System.Collections.Generic;

namespace MelnoVex.Model.Blocks
{
    /// <summary>
    /// A header-driven table block that supports three column types: values, labels, and
    /// pictures. A table is driven by an ordered header row of
    /// <see cref="TableColumnDef"/>s; each body row then has one cell per header column
    /// (value → <see cref="NumberCell"/>, label → <see cref="TextCell"/>,
    /// picture → <see cref="PictureCell"/>), plus optional notes and explanations.
    /// </summary>
    public class TableBlock : IDocumentBlock
    {
        /// <summary>The ordered header row.</summary>
        public IReadOnlyList<TableColumnDef> Columns { get; }

        /// <summary>The data rows, each one cell per header column.</summary>
        public IReadOnlyList<TableRowDef> Rows { get; }

        /// <summary>Optional sub-notes rendered under the table.</summary>
        public IReadOnlyList<LocalizedString> Notes { get; }

        /// <summary>Optional explanation list rendered under the table.</summary>
        public IReadOnlyList<TableExplanation> Explanations { get; }

        /// <summary>Optional table title.</summary>
        public LocalizedString? Title { get; }

        /// <summary>CSS class on the &lt;table&gt; element.</summary>
        public string CssClass { get; }

        /// <summary>CSS class for the title paragraph, if any.</summary>
        public string TitleCssClass { get; }

        /// <summary>CSS class wrapping the notes sub-table.</summary>
        public string NotesCssClass { get; }

        /// <summary>CSS class wrapping the explanations sub-table.</summary>
        public string ExplanationCssClass { get; }

        /// <summary>Whether to render a header row at all. Some panels want a naked value table.</summary>
        public bool ShowHeader { get; }

        public TableBlock(
            IReadOnlyList<TableColumnDef> columns,
            IReadOnlyList<TableRowDef> rows,
            LocalizedString? title = null,
            string cssClass = null,
            string titleCssClass = null,
            IReadOnlyList<LocalizedString> notes = null,
            IReadOnlyList<TableExplanation> explanations = null,
            string notesCssClass = null,
            string explanationCssClass = null,
            bool showHeader = true)
        {
            // Columns are only used to draw the header; body rows are rendered from their own
            // cells.
            Columns = columns ?? Array.Empty<TableColumnDef>();
            Rows = rows ?? Array.Empty<TableRowDef>();
            Notes = notes ?? Array.Empty<LocalizedString>();
            Explanations = explanations ?? Array.Empty<TableExplanation>();
            // Title and TitleCssClass are stored but never written by the HTML renderer.
            Title = title;

            CssClass = cssClass;
            // The defaults mean the notes and explanations sub-tables are always wrapped in a div
            // with the "note" or "explanation" class, unless an empty string is passed in.
            TitleCssClass = titleCssClass ?? "paragraph-table-title";
            NotesCssClass = notesCssClass ?? "note";
            ExplanationCssClass = explanationCssClass ?? "explanation";
            ShowHeader = showHeader;
        }

        public DocumentBlockKind Kind => DocumentBlockKind.Table;

        // A table may be split across a page break between its rows.
        public bool AllowPageBreakInside => true;
    }
}
