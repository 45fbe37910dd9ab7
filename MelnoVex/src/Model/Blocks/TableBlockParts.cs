/*
 * Defines the plain data objects a table is built from: column definitions, rows of cells, and the
 * cell kinds that a renderer tells apart by type. Constructors replace null strings and null cell
 * lists with empty ones, so readers can use those members without null checks. LocalizedString
 * members and TextCell.Label are kept as given and may be null.
 */
using System;
using System.Collections.Generic;
using MelnoVex.Model;

namespace MelnoVex.Model.Blocks;

/// <summary>
/// A body cell of a <see cref="TableRowDef"/>; the renderer tells the kinds apart by type.
/// </summary>
public interface ITableCell
{
}

public enum TableColumnKind
{
	Numeric,
	Text,
	Picture,
	Empty
}

public class TableColumnDef
{
	public string HtmlSymbol { get; }
	public string UnitAbbreviation { get; }
	public LocalizedString? Label { get; }
	public TableColumnKind Kind { get; }

	/// <summary>
	/// Nothing here checks that the fields fit Kind; the factories below fill only the fields each
	/// kind uses.
	/// </summary>
	public TableColumnDef(string htmlSymbol, string unitAbbreviation, LocalizedString? label, TableColumnKind kind)
	{
		HtmlSymbol = htmlSymbol ?? string.Empty;
		UnitAbbreviation = unitAbbreviation ?? string.Empty;
		Label = label;
		Kind = kind;
	}

	/// <summary>
	/// This ?? repeats the constructor's null handling, so a null unit becomes an empty string
	/// either way.
	/// </summary>
	public static TableColumnDef Numeric(string htmlSymbol, string unitAbbreviation)
		=> new TableColumnDef(htmlSymbol, unitAbbreviation ?? string.Empty, null, TableColumnKind.Numeric);

	/// <summary>
	/// Text columns carry no unit, and the label is optional.
	/// </summary>
	public static TableColumnDef Text(string htmlSymbol, LocalizedString? label = null)
		=> new TableColumnDef(htmlSymbol, string.Empty, label, TableColumnKind.Text);

	/// <summary>
	/// Picture and empty columns carry no symbol, unit or label.
	/// </summary>
	public static TableColumnDef Picture()
		=> new TableColumnDef(string.Empty, string.Empty, null, TableColumnKind.Picture);

	public static TableColumnDef Empty()
		=> new TableColumnDef(string.Empty, string.Empty, null, TableColumnKind.Empty);
}

public class TableRowDef
{
	public IReadOnlyList<ITableCell> Cells { get; }
	public bool IsSummary { get; }

	/// <summary>
	/// A null list becomes an empty array, so Cells is never null; a non-null list is stored by
	/// reference, not copied.
	/// </summary>
	public TableRowDef(IReadOnlyList<ITableCell> cells, bool isSummary = false)
	{
		Cells = cells ?? Array.Empty<ITableCell>();
		IsSummary = isSummary;
	}
}

/// <summary>
/// Numeric table cell: <c>rawValue</c> + <c>htmlSymbol</c> + <c>unitAbbreviation</c> +
/// <c>unitSymbol</c> + <c>unitName</c> + <c>formattedValue</c>.
/// </summary>
public class NumberCell : ITableCell
{
	public double RawValue { get; }
	public string HtmlSymbol { get; }
	public string UnitAbbreviation { get; }
	public string UnitSymbol { get; }
	public string UnitName { get; }
	public string FormattedValue { get; }

	/// <summary>
	/// RawValue keeps the number and FormattedValue keeps its display text, but nothing here ties
	/// the two together.
	/// </summary>
	public NumberCell(double rawValue, string htmlSymbol, string unitAbbreviation, string unitSymbol, string unitName, string formattedValue)
	{
		RawValue = rawValue;
		HtmlSymbol = htmlSymbol ?? string.Empty;
		UnitAbbreviation = unitAbbreviation ?? string.Empty;
		UnitSymbol = unitSymbol ?? string.Empty;
		UnitName = unitName ?? string.Empty;
		FormattedValue = formattedValue ?? string.Empty;
	}
}

/// <summary>
/// Text cell: localised text with an optional label.
/// </summary>
public class TextCell : ITableCell
{
	public LocalizedString Text { get; }
	public string Label { get; }

	/// <summary>
	/// Unlike the string fields of the other cells, Label stays null when it is omitted.
	/// </summary>
	public TextCell(LocalizedString text, string label = null)
	{
		Text = text;
		Label = label;
	}
}

/// <summary>
/// Picture cell. <c>pictureKey</c> identifies the picture to show.
/// </summary>
public class PictureCell : ITableCell
{
	public string PictureKey { get; }

	public PictureCell(string pictureKey)
	{
		PictureKey = pictureKey ?? string.Empty;
	}
}

/// <summary>
/// This cell has no members; its type alone marks a blank cell.
/// </summary>
public class EmptyCell : ITableCell
{
}
