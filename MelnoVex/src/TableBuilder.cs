/*
 * Collects table rows of document values and renders them either as an HTML table string through
 * GetTable or as a TableBlock through ToBlock; both paths read the rows held by the base class.
 * Rows come from VarValue lists converted with the builder's units, from RowBuilder callbacks,
 * from PropertyRow or as raw rows, and the fluent setters only record options. Those options are
 * read when GetTable or ToBlock runs, so every With… call should come before rendering. The
 * summary layout switches both paths from one cell per value to expanded "symbol = value unit"
 * cells or to label/value pairs, and hides the header.
 */
using MelnoVex.Model;
using MelnoVex.Model.Blocks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelnoVex
{
    /// <summary>
    /// Html table builder
    /// </summary>
    [Obsolete("Build TableBlock directly + BlockHtmlRenderer.")]
    public class TableBuilder : TableBlockBuilderBase
    {
        /// <summary>
        /// When set, replaces the heading of the first column only; the other headings are still
        /// derived from the first row.
        /// </summary>
        private LocalizedString? _firstHeader;
        /// <summary>
        /// Chooses the summary rendering in GetTable and BuildRows; false keeps the base class
        /// table.
        /// </summary>
        private bool _summaryLayout;
        /// <summary>
        /// Null selects the equals-sign summary and non-null selects the label-suffix summary, so
        /// WithSummaryLayout(null) behaves like the parameterless overload.
        /// </summary>
        private string _summaryLabelSuffix;
        /// <summary>
        /// When set, wins over both _firstHeader and the headings derived from the first row, in
        /// BuildColumns and in GetTableHeader.
        /// </summary>
        private Cells _explicitHeader;

        public IReadOnlyList<Row> BuiltRows => Rows;

        protected TableBuilder(IUnits units, LocalizedString? title) : base(units, title, TableType.TableResults) { }

        private TableBuilder(IUnits units, LocalizedString? title, TableType tt) : base(units, title, tt) { }

        public static TableBuilder For(IUnits units, LocalizedString? title) => new TableBuilder(units, title);

        public static TableBuilder For(IUnits units, LocalizedString? title, TableType tt) => new TableBuilder(units, title, tt);

        /// <summary>
        /// Converts each value with the builder's units and adds one row whose cells keep the
        /// argument order.
        /// </summary>
        public TableBuilder Row(params VarValue[] values)
        {
            var converted = new List<IDocumentValue>(values.Length);
            foreach (var v in values)
                converted.Add(v.ToHtmlValue(_units));
            AddRow(new Row(new Cells(converted)));
            return this;
        }

        public TableBuilder Row(Action<RowBuilder> configure)
        {
            var rb = new RowBuilder(_units);
            configure(rb);
            AddRow(new Row(rb.ToCells()));
            return this;
        }

        /// <summary>
        /// Appends after a space, so "a" then WithCssClass("b") gives "a b"; if the class was null
        /// or empty the result starts with a space.
        /// </summary>
        public TableBuilder WithCssClass(string cssClass)
        {
            TableCssClass = $"{TableCssClass} {cssClass}";
            return this;
        }
        public TableBuilder ReplaceCssClass(string cssClass)
        {
            TableCssClass = cssClass;
            return this;
        }

        /// <summary>
        /// EPresentedStrings.None is what ToBlock turns into showHeader false.
        /// </summary>
        public TableBuilder WithoutHeader() { PresentedStrings = EPresentedStrings.None; return this; }

        /// <summary>
        /// Separate explicit multi-column header.
        /// </summary>
        public TableBuilder WithHeader(Action<RowBuilder> configure)
        {
            // Only each cell's Value is kept later, as plain column text.
            var rb = new RowBuilder(_units);
            configure(rb);
            _explicitHeader = rb.ToCells();
            return this;
        }

        /// <summary>
        /// Symbol-and-value layout without a header row.
        /// </summary>
        public TableBuilder WithSummaryLayout()
        {
            _summaryLayout = true;
            // Clearing the suffix makes this overload select the equals-sign summary even after a
            // label-suffix call.
            _summaryLabelSuffix = null;
            PresentedStrings = EPresentedStrings.None;
            return this;
        }

        /// <summary>
        /// Summary layout where each row is split into label||value pairs.
        /// Result columns are expanded with <paramref name="labelSuffix"/> appended to the symbol/label.
        /// No header row rendered (same as plain WithoutHeader).
        /// </summary>
        public TableBuilder WithSummaryLayout(string labelSuffix)
        {
            _summaryLayout = true;
            _summaryLabelSuffix = labelSuffix;
            PresentedStrings = EPresentedStrings.None;
            return this;
        }

        /// <summary>
        /// Splits one value into four text cells, symbol, value, unit and an empty cell; the fourth
        /// keeps the row four cells wide.
        /// </summary>
        public TableBuilder PropertyRow(VarValue value)
        {
            var v = value.ToHtmlValue(_units);
            AddRow(new Row(new Cells(new List<IDocumentValue>
            {
                new DocumentStringValue(LocalizedString.Literal(ValueHelper.PresentedString(v, EPresentedStrings.HtmlSymbol))),
                new DocumentStringValue(LocalizedString.Literal(ValueHelper.PresentedString(v, EPresentedStrings.Value))),
                new DocumentStringValue(LocalizedString.Literal(ValueHelper.PresentedString(v, EPresentedStrings.Unit))),
                new DocumentStringValue(LocalizedString.Literal(""))
            })));
            return this;
        }

        public TableBuilder WithFirstHeader(LocalizedString? header) { _firstHeader = header; return this; }

        public TableBuilder AddRawRow(Row row) { AddRow(row); return this; }

        public TableBuilder WithNote(LocalizedString note) { AddNote(note); return this; }

        public TableBuilder WithExplanation(string htmlSymbol, LocalizedString explanation) { AddExplanation(htmlSymbol, explanation); return this; }

        /// <inheritdoc />
        public override string GetTable(TableType tableType = TableType.None)
        {
            // The non-summary path keeps the base class rendering and the header that
            // GetTableHeader supplies.
            if (!_summaryLayout)
                return base.GetTable(tableType);

            if (_summaryLabelSuffix != null)
                return GetTableLabelSuffix();

            return GetTableEqualsSign();
        }

        /// <summary>
        /// Each string cell adds a cell only if its value is non-empty, and any other cell adds
        /// four: symbol, " = ", value and unit. A numeric cell with symbol "F", value "12" and unit
        /// "kN" gives F | = | 12 | kN. Rows may therefore end up with different cell counts, and
        /// the table has no header.
        /// </summary>
        private string GetTableEqualsSign()
        {
            var body = new TableBody();
            foreach (var row in Rows)
            {
                var tableRow = new TableRow();
                foreach (var cell in row.Cells.Items)
                {
                    if (cell is DocumentStringValue)
                    {
                        if (!string.IsNullOrEmpty(cell.Value))
                            tableRow.Add(new TableCellStringItem(LocalizedString.Literal(cell.Value)));
                    }
                    else
                    {
                        tableRow.Add(new TableCellStringItem(LocalizedString.Literal(cell.Symbol)));
                        tableRow.Add(new TableCellStringItem(LocalizedString.Literal(" = ")));
                        tableRow.Add(new TableCellStringItem(LocalizedString.Literal(cell.Value)));
                        tableRow.Add(new TableCellStringItem(LocalizedString.Literal(ValueHelper.PresentedString(cell, EPresentedStrings.Unit))));
                    }
                }
                body.AddRow(tableRow);
            }
            var table = new Table(null, body, TableCssClass);
            return table.TableString;
        }

        /// <summary>
        /// String cells with a symbol give two cells (symbol plus suffix, then value), string cells
        /// with only a value give one, and empty ones give none. Any other cell gives symbol plus
        /// suffix and value, plus the unit in square brackets when that unit is non-empty. With
        /// suffix ":" a numeric cell "F", "12", "kN" gives F: | 12 followed by the bracketed unit.
        /// </summary>
        private string GetTableLabelSuffix()
        {
            var body = new TableBody();
            foreach (var row in Rows)
            {
                var tableRow = new TableRow();
                foreach (var cell in row.Cells.Items)
                {
                    if (cell is DocumentStringValue str)
                    {
                        if (!string.IsNullOrEmpty(str.Symbol))
                        {
                            tableRow.Add(new TableCellStringItem(LocalizedString.Literal(str.Symbol + _summaryLabelSuffix)));
                            tableRow.Add(new TableCellStringItem(LocalizedString.Literal(str.Value)));
                        }
                        else if (!string.IsNullOrEmpty(str.Value))
                        {
                            tableRow.Add(new TableCellStringItem(LocalizedString.Literal(str.Value)));
                        }
                    }
                    else
                    {
                        tableRow.Add(new TableCellStringItem(LocalizedString.Literal(cell.Symbol + _summaryLabelSuffix)));
                        tableRow.Add(new TableCellStringItem(LocalizedString.Literal(cell.Value)));
                        var unit = ValueHelper.PresentedString(cell, EPresentedStrings.UnitInSquareBrackets);
                        if (!string.IsNullOrEmpty(unit))
                            tableRow.Add(new TableCellStringItem(LocalizedString.Literal(unit)));
                    }
                }
                body.AddRow(tableRow);
            }
            var table = new Table(null, body, TableCssClass);
            return table.TableString;
        }

        public override IDocumentBlock ToBlock()
        {
            // Summary rows have no fixed columns, so no column definitions are sent.
            var columns = _summaryLayout
                ? Array.Empty<TableColumnDef>()
                : BuildColumns();

            // BuildRows follows the same branches as GetTable, so the block and the HTML string
            // expand summary rows alike.
            var rows = BuildRows();
            var explanations = BuildExplanations();
            var notes = BuildNotes();

            return new TableBlock(
                columns: columns,
                rows: rows,
                title: TitleLocalized,
                cssClass: TableCssClass,
                titleCssClass: TitleCssClass,
                notes: notes,
                explanations: explanations,
                notesCssClass: NotesCssClass,
                explanationCssClass: ExplanationCssClass,
                showHeader: PresentedStrings != EPresentedStrings.None);
        }

        /// <summary>
        /// Column definitions come from the explicit header if one is set. Otherwise they are
        /// inferred from the cell types of the first row only, which means rows with more cells get
        /// no matching definition. An empty table gives no columns.
        /// </summary>
        private IReadOnlyList<TableColumnDef> BuildColumns()
        {
            if (_explicitHeader != null)
            {
                var headerCells = new List<TableColumnDef>(_explicitHeader.Items.Count);
                foreach (var item in _explicitHeader.Items)
                    headerCells.Add(TableColumnDef.Text(item.Value ?? string.Empty));
                return headerCells;
            }

            var firstRow = Rows.FirstOrDefault();
            if (firstRow == null)
                return Array.Empty<TableColumnDef>();

            var columns = new List<TableColumnDef>(firstRow.Cells.Items.Count);
            int i = 0;
            foreach (var cell in firstRow.Cells.Items)
            {
                // The override applies to column 0 whatever that cell's type is.
                if (i == 0 && _firstHeader.HasValue)
                {
                    columns.Add(TableColumnDef.Text(_firstHeader.Value.Value ?? string.Empty, _firstHeader.Value));
                }
                else if (cell is DocumentPictureValue)
                {
                    columns.Add(TableColumnDef.Picture());
                }
                else if (cell is DocumentDoubleValueHtml doubleHtml)
                {
                    columns.Add(TableColumnDef.Numeric(doubleHtml.HtmlSymbol, doubleHtml.UnitAbbreviation ?? string.Empty));
                }
                else if (cell is DocumentStringValue str)
                {
                    // Text columns take the cell's HtmlSymbol as their heading.
                    columns.Add(TableColumnDef.Text(str.HtmlSymbol, null));
                }
                else
                {
                    // Cell types not matched above still get a column, so the column count equals
                    // the first row's cell count.
                    columns.Add(TableColumnDef.Empty());
                }
                i++;
            }
            return columns;
        }

        /// <summary>
        /// Non-summary rows map each cell one to one through ConvertCell.
        /// </summary>
        private IReadOnlyList<TableRowDef> BuildRows()
        {
            if (_summaryLayout)
            {
                if (_summaryLabelSuffix == null)
                    return BuildSummaryRowsEqualsSign();
                return BuildSummaryRowsLabelSuffix();
            }

            var result = new List<TableRowDef>(Rows.Count);
            foreach (var row in Rows)
            {
                var cells = new List<ITableCell>(row.Cells.Items.Count);
                foreach (var cell in row.Cells.Items)
                    cells.Add(ConvertCell(cell));
                result.Add(new TableRowDef(cells, isSummary: false));
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetTableEqualsSign cell for cell, producing TextCell items instead of HTML
        /// string items.
        /// </summary>
        private IReadOnlyList<TableRowDef> BuildSummaryRowsEqualsSign()
        {
            var result = new List<TableRowDef>(Rows.Count);
            foreach (var row in Rows)
            {
                var cells = new List<ITableCell>();
                foreach (var cell in row.Cells.Items)
                {
                    if (cell is DocumentStringValue str)
                    {
                        if (!string.IsNullOrEmpty(str.Value))
                            cells.Add(new TextCell(LocalizedString.Literal(str.Value)));
                    }
                    else
                    {
                        cells.Add(new TextCell(LocalizedString.Literal(cell.Symbol)));
                        cells.Add(new TextCell(LocalizedString.Literal(" = ")));
                        cells.Add(new TextCell(LocalizedString.Literal(cell.Value)));
                        cells.Add(new TextCell(LocalizedString.Literal(ValueHelper.PresentedString(cell, EPresentedStrings.Unit))));
                    }
                }
                result.Add(new TableRowDef(cells, isSummary: false));
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetTableLabelSuffix, including dropping empty string cells and empty bracketed
        /// units.
        /// </summary>
        private IReadOnlyList<TableRowDef> BuildSummaryRowsLabelSuffix()
        {
            var result = new List<TableRowDef>(Rows.Count);
            foreach (var row in Rows)
            {
                var cells = new List<ITableCell>();
                foreach (var cell in row.Cells.Items)
                {
                    if (cell is DocumentStringValue str)
                    {
                        if (!string.IsNullOrEmpty(str.Symbol))
                        {
                            cells.Add(new TextCell(LocalizedString.Literal(str.Symbol + _summaryLabelSuffix)));
                            cells.Add(new TextCell(LocalizedString.Literal(str.Value)));
                        }
                        else if (!string.IsNullOrEmpty(str.Value))
                        {
                            cells.Add(new TextCell(LocalizedString.Literal(str.Value)));
                        }
                    }
                    else
                    {
                        cells.Add(new TextCell(LocalizedString.Literal(cell.Symbol + _summaryLabelSuffix)));
                        cells.Add(new TextCell(LocalizedString.Literal(cell.Value)));
                        var unit = ValueHelper.PresentedString(cell, EPresentedStrings.UnitInSquareBrackets);
                        if (!string.IsNullOrEmpty(unit))
                            cells.Add(new TextCell(LocalizedString.Literal(unit)));
                    }
                }
                result.Add(new TableRowDef(cells, isSummary: false));
            }
            return result;
        }

        /// <summary>
        /// Pictures keep their value, numeric cells carry the number and their texts (a missing
        /// unit becomes an empty string), and text cells prefer their LocalizedString over a
        /// literal of Value. Anything else becomes an EmptyCell.
        /// </summary>
        private static ITableCell ConvertCell(IDocumentValue cell)
        {
            if (cell is DocumentPictureValue pic)
                return new PictureCell(pic.Value);
            if (cell is DocumentDoubleValueHtml html)
                return new NumberCell(
                    html.NumberValue,
                    html.HtmlSymbol,
                    html.UnitAbbreviation ?? string.Empty,
                    html.Unit?.Symbol ?? string.Empty,
                    html.Unit?.Name ?? string.Empty,
                    html.Value ?? string.Empty);
            if (cell is DocumentStringValue str)
                return new TextCell(
                    str.HasLocalizedString ? str.LocalizedString : LocalizedString.Literal(str.Value ?? string.Empty),
                    str.Symbol);
            return new EmptyCell();
        }

        private IReadOnlyList<TableExplanation> BuildExplanations()
        {
            // Explanations are sent only when the base-class tableType includes TableExplanations;
            // entries with empty text are skipped.
            if (!tableType.HasFlag(TableType.TableExplanations))
                return Array.Empty<TableExplanation>();
            var list = new List<TableExplanation>();
            foreach (var (symbol, expl) in _explanation)
                if (!expl.IsEmpty) list.Add(new TableExplanation(symbol, expl));
            return list;
        }

        private IReadOnlyList<LocalizedString> BuildNotes()
        {
            // Notes need the TableNotes flag; null or empty notes are dropped, so the list can
            // still come back empty.
            if (!tableType.HasFlag(TableType.TableNotes) || _notes.Count == 0)
                return Array.Empty<LocalizedString>();
            var list = new List<LocalizedString>(_notes.Count);
            foreach (var n in _notes)
                if (!string.IsNullOrEmpty(n)) list.Add(LocalizedString.Literal(n));
            return list;
        }

        /// <summary>
        /// In the HTML path the explicit header is used first; if there is none and no first-header
        /// override, the base header is used.
        /// </summary>
        protected override TableHeader GetTableHeader()
        {
            if (_explicitHeader != null)
            {
                var th = new TableHeader();
                foreach (var item in _explicitHeader.Items)
                    th.Add(new TableCellStringItem(LocalizedString.Literal(item.Value ?? string.Empty)));
                return th;
            }

            if (!_firstHeader.HasValue)
                return base.GetTableHeader();

            var header = new TableHeader();
            var firstRow = Rows.FirstOrDefault();
            // With the override set but no rows, the header is null.
            if (firstRow == null) return null;
            for (int i = 0; i < firstRow.Cells.Items.Count; i++)
            {
                if (i == 0) header.Add(new TableCellStringItem(_firstHeader.Value));
                else
                {
                    var c = firstRow.Cells.Items[i];
                    // Picture columns get a blank header cell. Numeric and string columns take the
                    // text chosen by the current PresentedStrings mode. Other cell types add no
                    // header cell, which shifts the later headings left.
                    if (c is DocumentPictureValue) header.Add(new TableCellStringItem());
                    else if (c is DocumentDoubleValueHtml html) header.Add(new TableCellStringItem(LocalizedString.Literal(ValueHelper.PresentedString(html, PresentedStrings))));
                    else if (c is DocumentStringValue str) header.Add(new TableCellStringItem(LocalizedString.Literal(ValueHelper.PresentedString(str, PresentedStrings))));
                }
            }
            return header;
        }
    }
}
