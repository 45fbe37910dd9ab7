/*
 * Builds HTML table markup with System.Web.UI.HtmlTextWriter. TableHeader holds header cells, and
 * TableBody holds TableRow objects, each a list of TableCellItemBase cells. Table walks both and
 * asks every cell to write itself with the tag it is given: Th for header cells and Td for body
 * cells. TableCellStringItem forwards that call to a DocumentStringValue. KatexHelper separately
 * escapes a formula and wraps it in inline math delimiters, optionally inside a colored div.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.UI;

namespace MelnoVex
{
  public class TableCellStringItem : TableCellItemBase
  {
    private readonly DocumentStringValue _documentValue;
    /// <summary>
    /// Passes the value's attributes to the base class; the LocalizedString constructor below
    /// passes null instead, as it has no attributes to forward.
    /// </summary>
    public TableCellStringItem(DocumentStringValue documentValue) : base(documentValue.Attributes)
    {
      _documentValue = documentValue;
    }
    public TableCellStringItem(MelnoVex.Model.LocalizedString localizedString) : base(null)
    {
      _documentValue = new DocumentStringValue(localizedString);
    }
    /// <summary>
    /// Produces an empty cell, using the base class's parameterless constructor and an empty
    /// DocumentStringValue.
    /// </summary>
    public TableCellStringItem()
    {
      _documentValue = new DocumentStringValue();
    }
    /// <summary>
    /// The tag is only passed through; Table supplies Th for header cells and Td for body cells.
    /// </summary>
    public override void Write(HtmlTextWriter writer, HtmlTextWriterTag htmlTextWriterTag)
    {
      _documentValue.WriteContent(writer, htmlTextWriterTag);
    }
  }
  public class TableHeader
  {
    public TableHeader()
    {
      Items = new List<TableCellItemBase>();
    }
    public List<TableCellItemBase> Items { get; }

    public void Add(TableCellItemBase headerItem)
    {
      Items.Add(headerItem);
    }
  }
  public class TableRow
  {
    private readonly List<TableCellItemBase> _row = new List<TableCellItemBase>();
    public TableRow()
    {
    }
    /// <summary>
    /// Stores the given list itself, not a copy, so Add on this row also changes the caller's list,
    /// and changes the caller makes show up here.
    /// </summary>
    public TableRow(List<TableCellItemBase> row)
    {
      _row = row;
    }
    public void Add(TableCellItemBase cellItem)
    {
      _row.Add(cellItem);
    }
    /// <summary>
    /// Throws ArgumentOutOfRangeException for an index outside 0..Count-1, as List indexing does.
    /// </summary>
    public TableCellItemBase Cell(int index)
    {
      return _row[index];
    }
    public int Count
    {
      get { return _row.Count; }
    }
  }
  public class TableBody
  {
    public void AddRow(TableRow row)
    {
      Rows.Add(row);
    }
    public List<TableRow> Rows { get; } = new List<TableRow>();
  }
  public static class KatexHelper
  {
    /// <summary>
    /// Returns a div with class equation holding the escaped formula from InsertInside. The style
    /// attribute is added only when cssColor is non-empty, so "red" gives style="color:red;".
    /// Attributes must be added before RenderBeginTag because HtmlTextWriter attaches pending
    /// attributes to the next tag it opens.
    /// </summary>
    public static string InsertInsideWithColors(string value, string cssColor)
    {
      StringWriter stringWriter = new StringWriter();
      using (HtmlTextWriter htmlTextWriter = new HtmlTextWriter(stringWriter))
      {
        htmlTextWriter.AddAttribute(HtmlTextWriterAttribute.Class, "equation");
        if (!string.IsNullOrEmpty(cssColor))
        {
          htmlTextWriter.AddAttribute(HtmlTextWriterAttribute.Style, "color:" + cssColor + ";");
        }
        htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Div);
        htmlTextWriter.Write(InsertInside(value));
        htmlTextWriter.RenderEndTag();
      }
      return stringWriter.ToString();
    }
    public static string InsertInside(string value)
    {
      // Null or empty input returns null rather than empty delimiters.
      if (string.IsNullOrEmpty(value)) return null;
      // Ampersands are escaped first so the entities made by the later replacements are not
      // escaped again. For example, "a<b" becomes "\(a&lt;b\)".
      string escapedValue = value
        .Replace("&", "&amp;")
        .Replace("<", "&lt;")
        .Replace(">", "&gt;");
      return @"\(" + escapedValue + @"\)";
    }
    private static readonly System.Text.RegularExpressions.Regex MetadataPattern = 
      new System.Text.RegularExpressions.Regex(@"%\{([^}]+)\}%\s*", System.Text.RegularExpressions.RegexOptions.Compiled);
  }
  public class Table
  {
    private readonly TableHeader _tableHeader;
    private readonly TableBody _tableBody;
    private readonly string _cssClass;
    public Table(TableHeader tableHeader, TableBody tableBody)
    {
      _tableHeader = tableHeader;
      _tableBody = tableBody;
      _cssClass = null;
    }
    public Table(TableHeader tableHeader, TableBody tableBody, string cssClass)
    {
      _tableHeader = tableHeader;
      _tableBody = tableBody;
      _cssClass = cssClass;
    }
    /// <summary>
    /// Renders the whole table on each read. An empty body yields an empty string even when a
    /// header is present.
    /// </summary>
    public string TableString
    {
      get
      {
        if (_tableBody.Rows.Count == 0) return string.Empty;
        StringWriter stringWriter = new StringWriter();
        using (HtmlTextWriter htmlTextWriter = new HtmlTextWriter(stringWriter))
        {
          if (!string.IsNullOrEmpty(_cssClass))
          {
            // Normalizes the class list by collapsing runs of spaces and dropping leading or
            // trailing ones, so " a  b " becomes "a b".
            string[] classTokens = _cssClass.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            string raw = string.Join(" ", classTokens);
            htmlTextWriter.AddAttribute(HtmlTextWriterAttribute.Class, raw);
          }
            htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Table);
          // The thead is written only for a header with at least one item; a null header, as
          // TableBlockBuilderBase passes, skips it.
          if (_tableHeader != null && _tableHeader.Items != null && _tableHeader.Items.Count > 0)
          {
            htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Thead);
            htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
              foreach (TableCellItemBase headerItem in _tableHeader.Items)
              {
                headerItem.Write(htmlTextWriter, HtmlTextWriterTag.Th);
              }
            // End tags close in reverse order of opening: first the tr, then the thead.
            htmlTextWriter.RenderEndTag();
            htmlTextWriter.RenderEndTag();
          }
            htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Tbody);
              foreach (TableRow row in _tableBody.Rows)
              {
                htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                for (int i = 0; i < row.Count; i++)
                {
                  row.Cell(i).Write(htmlTextWriter, HtmlTextWriterTag.Td);
                }
                htmlTextWriter.RenderEndTag();
              }  
            // Closes the tbody, then the table opened above.
            htmlTextWriter.RenderEndTag();
          htmlTextWriter.RenderEndTag();
        }
        return stringWriter.ToString();
      }
    }
    /// <summary>
    /// Adds the attribute only when value is non-empty, so no empty attribute is queued for the
    /// next tag.
    /// </summary>
    public static void AddAttribute(HtmlTextWriter writer, HtmlTextWriterAttribute key, string value)
    {
      if (!string.IsNullOrEmpty(value))
      {
        writer.AddAttribute(key, value);
      }
    }
  }
}
