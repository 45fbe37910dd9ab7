/*
 * Declares the shared vocabulary of the document model: HTML attribute names, display and
 * formatting enums, and the interfaces through which other code converts, labels and formats
 * quantities. It holds no state and no logic.
 */
using System;
using System.Globalization;

namespace MelnoVex;

public static class HtmlDocumentAttributes
{
	public const string Class = "class";
	public const string DataValue = "dt-v";
	public const string DataUnitAbbreviation = "dt-u";
	public const string DataUnitType = "dt-t";
	public const string DataKey = "dt-k";
	public const string DataString = "dt-s";
}

/// <summary>
/// Flag values are powers of two so they combine with bitwise OR; for example
/// SymbolEqualsValueAndUnit is 8|1|2 = 11, and HtmlSymbolWithUnitInSquareBrackets is 2|16|4 = 22.
/// </summary>
[Flags]
public enum EPresentedStrings
{
	None = 0,
	Value = 1,
	Unit = 2,
	HtmlSymbol = 4,
	Symbol = 8,
	SquareBrackets = 16,
	ValueUnit = Unit | Value,
	/// <summary>
	/// ValueUnitHtml is its own bit, 64, and not a combination of Value and Unit, so testing it for
	/// the Value or Unit bit gives false.
	/// </summary>
	ValueUnitHtml = 0x40,
	HtmlSymbolWithUnitInSquareBrackets = Unit | SquareBrackets | HtmlSymbol,
	UnitInSquareBrackets = Unit | SquareBrackets,
	SymbolEqualsValue = Symbol | Value,
	SymbolEqualsValueAndUnit = Symbol | Value | Unit
}

public enum EquationDisplayMode
{
	Full,
	ValueOnly,
	AbbreviatedSymbol
}

public enum InequalityType
{
	GreaterThanOrEqual, // >=
	LessThanOrEqual,    // <=
	GreaterThan,        // >
	LessThan            // <
}

public enum VarFormat
{
	SymbolEqualsValueUnit,
	Symbol,
	Value,
	ValueUnit,
	SymbolWithUnit
}

public enum UnitSystem
{
	NONE,
	METRIC,
	IMPERIAL
}

public interface IDocumentValue
{
	string Value { get; }

	string Symbol { get; }
}

public interface IUnit
{
	string Symbol { get; }
	string HtmlSymbol { get; }
	string Name { get; }
	int NumberOfDigits { get; }
	CultureInfo DocumentCultureInfo { get; }
	/// <summary>
	/// FromBasic and ToBasic convert in opposite directions between this unit and a basic unit.
	/// </summary>
	double FromBasic(double value);
	double ToBasic(double value);
}

public interface IUnits
{
	/// <summary>
	/// Each member takes a dimension name, and that string selects the unit that the conversion,
	/// symbol and digit count apply to.
	/// </summary>
	double convertOut(string dimension, double value);
	double convertIn(string dimension, double value);
	string Symbol(string dimension);
	int NumberOfDigits(string dimension);
	CultureInfo DocumentCultureInfo { get; }
	UnitSystem UnitSystem { get; }
	IUnit GetUnit(string unitName);
}

public interface IEvaluable
{
	double ConvertedValue { get; }
}

public enum HtmlDocumentItemType
{
	eNone,
	eTable,
	eEquation,
	eParagraph,
	eExplanation,
	ePicture,
	ePageBreak,
	eContentBlock
}

public enum TableType
{
	None = 0,
	TableResults = 1,
	TableExplanations = 2,
	TableNotes = 4,
	/// <summary>
	/// TableResultsExplanationsNotes is 1|2|4 = 7, so it covers all three table kinds, although the
	/// enum carries no Flags attribute.
	/// </summary>
	TableResultsExplanationsNotes = 7
}
