/*
 * Assembles rows of document values and renders them as HTML through the Table classes. RowBuilder
 * collects values in a fluent chain and hands them to Cells, which a Row wraps; rows are added to
 * a TableBlockBuilderBase through AddRow. GetTable calls PrepareTableData and then renders the
 * main table, deriving a header from the first row's cell types. The tableType flags then decide
 * whether explanation and note tables follow it. BaseTableBlockBuilder holds the shared title,
 * units, CSS classes, notes and explanations, and ToBlock turns them into a TableBlock with no
 * columns or rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using MelnoVex.Model;

namespace MelnoVex
{
    public class RowBuilder
  {
    /// <summary>
    /// Units are applied when a VarValue is converted, in Add and AddFormatted.
    /// </summary>
    private readonly IUnits _units;
    private readonly List<IDocumentValue> _items = new List<IDocumentValue>();

    internal RowBuilder(IUnits units)
    {
      _units = units;
    }

    /// <summary>
    /// Each Add converts its argument into an IDocumentValue at call time and returns this, so
    /// calls chain, as in builder.Add(a).AddEmpty().ToCells().
    /// </summary>
    public RowBuilder Add(VarValue value)
    {
      _items.Add(value.ToHtmlValue(_units));
      return this;
    }

    public RowBuilder Add(StringVarValue value)
    {
      _items.Add(value.ToStringValue());
      return this;
    }

    public RowBuilder Add(MelnoVex.Model.LocalizedString value)
    {
      _items.Add(new DocumentStringValue(value));
      return this;
    }

    public RowBuilder Add(IDocumentValue value)
    {
      _items.Add(value);
      return this;
    }

    /// <summary>
    /// Stores the value as formatted text in a string cell rather than as a number cell; the
    /// default format is SymbolEqualsValueUnit.
    /// </summary>
    public RowBuilder AddFormatted(VarValue value, VarFormat format = VarFormat.SymbolEqualsValueUnit)
    {
      _items.Add(new DocumentStringValue(value.ToFormattedText(_units, format)));
      return this;
    }

    public RowBuilder AddEmpty()
    {
      _items.Add(new DocumentStringValue());
      return this;
    }

    public RowBuilder AddLabel(MelnoVex.Model.LocalizedString label, MelnoVex.Model.LocalizedString value)
    {
      _items.Add(new DocumentStringValue(label, value));
      return this;
    }

    public RowBuilder AddLabel(string label, MelnoVex.Model.LocalizedString value)
    {
      _items.Add(new DocumentStringValue(label, value));
      return this;
    }

    public RowBuilder AddLabel(string label, MelnoVex.Model.LocalizedString value, EPresentedStrings mode)
    {
      _items.Add(new DocumentStringValue(label, value, mode));
      return this;
    }

    /// <summary>
    /// Unlike the LocalizedString overload without a mode, this one passes label.Value rather than
    /// the LocalizedString itself as the label.
    /// </summary>
    public RowBuilder AddLabel(MelnoVex.Model.LocalizedString label, MelnoVex.Model.LocalizedString value, EPresentedStrings mode)
    {
      _items.Add(new DocumentStringValue(label.Value, value, mode));
      return this;
    }

    /// <summary>
    /// Adds a string cell built from translationKey with LocalizedString.Translated.
    /// </summary>
    public RowBuilder Translate(string translationKey)
    {
      _items.Add(new DocumentStringValue(MelnoVex.Model.LocalizedString.Translated(translationKey)));
      return this;
    }

    /// <summary>
    /// Hands over the builder's own list, so further Add calls on this builder also appear in the
    /// returned Cells.
    /// </summary>
    internal Cells ToCells()
    {
      return new Cells(_items);
    }
  }

  public class Cells
  {
    /// <summary>
    /// Items stays null after this constructor until the first Add creates the list.
    /// </summary>
    public Cells() { }

    public Cells(List<IDocumentValue> cells)
    {
      Items = cells;
    }

    public void Add(IDocumentValue value)
    {
      if (Items == null)
        Items = new List<IDocumentValue>();

      Items.Add(value);
    }

    public List<IDocumentValue> Items { get; private set; }
  }

  /// <summary>
  /// Keeps state shared by table builders: the title, the units, a CSS class for each part, and the
  /// lists of notes and explanations that subclasses fill through AddNote and AddExplanation.
  /// </summary>
  [Obsolete("Build TableBlock directly + BlockHtmlRenderer.")]
  public abstract class BaseTableBlockBuilder
  {
    protected readonly TableType tableType;
    private readonly MelnoVex.Model.LocalizedString? _title;
    protected IUnits _units;

    public abstract string GetTable(TableType tableType = TableType.None);
    /// <summary>
    /// Each explanation pairs an HTML symbol with its text; GetExplanationTable turns each pair
    /// into a two-cell row.
    /// </summary>
    protected List<(string htmlSymbol,MelnoVex.Model.LocalizedString explanation)> _explanation = new List<(string, MelnoVex.Model.LocalizedString)>();
    protected List<string> _notes = new List<string>();

    protected MelnoVex.Model.LocalizedString? TitleLocalized => _title;
    protected string TitleCssClass { get; set; }
    protected string TableCssClass { get; set; }
    protected string NotesCssClass { get; set; }
    protected string ExplanationCssClass { get; set; }

    /// <summary>
    /// Any value other than None makes MainTable emit a header row and makes ToBlock pass true as
    /// its last argument.
    /// </summary>
    private EPresentedStrings _presentedStrings = EPresentedStrings.HtmlSymbolWithUnitInSquareBrackets;

    protected BaseTableBlockBuilder(IUnits units, MelnoVex.Model.LocalizedString? title)
    {
      _units = units;
      _title = title;
      tableType = TableType.TableResults;
      ConfigureDefaultStyles();
    }

    /// <summary>
    /// The other constructor fixes tableType to TableResults; this one takes it from the caller.
    /// </summary>
    protected BaseTableBlockBuilder(IUnits units, MelnoVex.Model.LocalizedString? title, TableType tableType)
    {
      _units = units;
      _title = title;
      this.tableType = tableType;
      ConfigureDefaultStyles();
    }

    /// <summary>
    /// Because this is virtual and called from both constructors, an override runs before the
    /// derived constructor's body, so it cannot rely on fields that body sets.
    /// </summary>
    protected virtual void ConfigureDefaultStyles()
    {
      TitleCssClass = "paragraph-table-title";
      TableCssClass = "table-with-header";
      NotesCssClass = "note";
      ExplanationCssClass = "explanation";
    }

    protected virtual void TableSettings()
    {
    }

    protected EPresentedStrings PresentedStrings
    {
      get { return _presentedStrings; }
      set { _presentedStrings = value; }
    }

    /// <summary>
    /// Stores only note.Value, so notes are kept as strings from this point on.
    /// </summary>
    protected void AddNote(MelnoVex.Model.LocalizedString note)
    {
      _notes.Add(note.Value);
    }

    protected void AddExplanation(string htmlSymbol, MelnoVex.Model.LocalizedString explanation)
    {
      _explanation.Add((htmlSymbol, explanation));
    }

    /// <summary>
    /// The block gets empty column and row arrays; only the title, the CSS classes and the header
    /// flag carry over.
    /// </summary>
    public virtual MelnoVex.Model.IDocumentBlock ToBlock()
    {
      return new MelnoVex.Model.Blocks.TableBlock(
        System.Array.Empty<MelnoVex.Model.Blocks.TableColumnDef>(),
        System.Array.Empty<MelnoVex.Model.Blocks.TableRowDef>(),
        _title,
        TableCssClass,
        TitleCssClass,
        null,
        null,
        NotesCssClass,
        ExplanationCssClass,
        PresentedStrings != EPresentedStrings.None);
    }
  }

  public class Row
  {
    public Row(Cells cells)
    {
      Cells = cells;
    }

    public Cells Cells { get; private set; }
  }

  [Obsolete("Build TableBlock directly + BlockHtmlRenderer.")]
  public abstract class TableBlockBuilderBase : BaseTableBlockBuilder
  {
    protected void AddRow(Row row)
    {
      Rows.Add(row);
    }
    protected List<Row> Rows = new List<Row>();

    protected TableBlockBuilderBase(IUnits units, MelnoVex.Model.LocalizedString? title, TableType tableType = TableType.TableResults)
      : base(units, title, tableType)
    {
    }

    /// <summary>
    /// Rendering follows the tableType field chosen at construction. PrepareTableData runs first so
    /// an override can fill Rows before the header and body are built from them.
    /// </summary>
    public override string GetTable(TableType tableType = TableType.None)
    {
      PrepareTableData();
      return MainTable();
    }

    protected virtual void PrepareTableData()
    {
    }
    private string MainTable()
    {
      StringBuilder stringBuilder = new StringBuilder();
      TableHeader header = GetTableHeader();
      TableBody tableBody = GetTableBody();
      // With PresentedStrings set to None, a null header makes Table skip the thead.
      Table table =
        PresentedStrings != EPresentedStrings.None ? new Table(header, tableBody, TableCssClass) : new Table(null, tableBody, TableCssClass);
      stringBuilder.Append(table.TableString);
      // Explanations and notes are separate tables appended after the main one. When their CSS
      // class is set they are wrapped in a div with that class, and the div is written even if the
      // inner table string is empty because no rows qualified.
      if (tableType.HasFlag(TableType.TableExplanations))
      {
        if (!string.IsNullOrEmpty(ExplanationCssClass))
        {
          stringBuilder.Append($"<div class=\"{ExplanationCssClass}\">");
          Table explanationTable = new Table(null, GetExplanationTable(), ExplanationCssClass);
          stringBuilder.Append(explanationTable.TableString);
          stringBuilder.Append("</div>");
        }
        else
        {
          Table explanationTable = new Table(null, GetExplanationTable());
          stringBuilder.Append(explanationTable.TableString);
        }
      }
      if (tableType.HasFlag(TableType.TableNotes))
      {
        if (!string.IsNullOrEmpty(NotesCssClass))
        {
          stringBuilder.Append($"<div class=\"{NotesCssClass}\">");
          Table noteTable = new Table(null, GetNoteTable(), NotesCssClass);
          stringBuilder.Append(noteTable.TableString);
          stringBuilder.Append("</div>");
        }
        else
        {
          Table noteTable = new Table(null, GetNoteTable());
          stringBuilder.Append(noteTable.TableString);
        }
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// The header's width and content follow the first row only. A picture cell gives an empty
    /// header cell, and a number cell gives its symbol plus the unit in brackets, so symbol F and
    /// unit kN give "F [kN]". A string cell gives its HtmlSymbol, and any other value type throws
    /// ArgumentException.
    /// </summary>
    protected virtual TableHeader GetTableHeader()
    {
      TableHeader tableHeader = new TableHeader();

      // If there are no rows, return null
      Row firstRow = Rows.FirstOrDefault();
      // Returning null here is harmless: Table accepts a null header, and an empty body renders as
      // an empty string anyway.
      if (firstRow == null)
        return null;

      // Loop through the first row to get the header
      foreach (var headerValue in firstRow.Cells.Items)
      {
        switch (headerValue)
        {
          case DocumentPictureValue _:
            tableHeader.Add(new TableCellStringItem());
            break;
          case DocumentDoubleValueHtml d1:
            {
                var labelLocalized = MelnoVex.Model.LocalizedString.Literal(d1.HtmlSymbol
                + (!string.IsNullOrEmpty(d1.UnitAbbreviation) ? " [" + d1.UnitAbbreviation + "]" : "")
                );
              tableHeader.Add(new TableCellStringItem(new DocumentStringValue(labelLocalized)));
            }
            break;
          case DocumentStringValue d2:
            {
                var labelLocalized = MelnoVex.Model.LocalizedString.Literal(d2.HtmlSymbol);
              tableHeader.Add(new TableCellStringItem(new DocumentStringValue(labelLocalized)));
            }
            break;
          default:
            throw new ArgumentException("object is not a recognized", nameof(headerValue));
        }
      }
      return tableHeader;
    }

    protected TableBody GetExplanationTable()
    {
      TableBody table = new TableBody();
      foreach (var (htmlSymbol, explanation) in _explanation)
      {
        // Explanations whose text IsEmpty are skipped; each kept one becomes a row with the symbol
        // cell first and the text cell second.
        if (!explanation.IsEmpty)
        {
          TableRow explanationRow = new TableRow();
          explanationRow.Add(new TableCellStringItem(MelnoVex.Model.LocalizedString.Literal(htmlSymbol)));
          explanationRow.Add(new TableCellStringItem(explanation));
          table.AddRow(explanationRow);
        }
      }
      return table;
    }
    protected TableBody GetNoteTable()
    {
      TableBody table = new TableBody();
      if (_notes != null)
      {
        foreach (string note in _notes)
        {
          // Null or empty notes are skipped, so they produce no blank rows.
          if (!string.IsNullOrEmpty(note))
          {
            TableRow noteRow = new TableRow();
            noteRow.Add(new TableCellStringItem(MelnoVex.Model.LocalizedString.Literal(note)));
            table.AddRow(noteRow);
          }
        }
      }
      return table;
    }

    /// <summary>
    /// Maps every cell to a renderer by its runtime type: picture cells through their Value, number
    /// cells as TableCellNumberItem, and string cells as they are. Any other IDocumentValue throws,
    /// so a new value type needs a case both here and in GetTableHeader.
    /// </summary>
    protected TableBody GetTableBody()
    {
      TableBody tableBody = new TableBody();
      foreach (Row row in this.Rows)
      {
        TableRow table = new TableRow();
        foreach (IDocumentValue cell in row.Cells.Items)
        {
          switch (cell)
          {
            case DocumentPictureValue d1:
              table.Add(new TableCellPictureItem(d1.Value));
              break;
            case DocumentDoubleValueHtml d2:
              table.Add(new TableCellNumberItem(d2));
              break;
            case DocumentStringValue d3:
              table.Add(new TableCellStringItem(d3));
              break;
            default:
              throw new ArgumentException("object is not recognized", nameof(cell));
          }
        }
        tableBody.AddRow(table);
      }
      return tableBody;
    }
  }
}
