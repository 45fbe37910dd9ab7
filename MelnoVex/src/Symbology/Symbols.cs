using System.Net;

namespace MelnoVex.Symbology;

/// <summary>
/// A symbol with its LaTeX form, read from EquationFormatConfig each time so a changed setting
/// applies to the next equation.
/// </summary>
public sealed class TexSymbol
{
	private readonly Func<string> _tex;

	internal TexSymbol(Func<string> tex)
	{
		_tex = tex;
	}

	public string Tex => _tex();
}

/// <summary>
/// The signs that join the parts of a LaTeX equation line.
/// </summary>
public static class Symbols
{
	public static readonly TexSymbol Equal = new(() => EquationFormatConfig.FormattedEquals);

	/// <summary>
	/// The plain semicolon, without the spacing of FormattedSemicolon.
	/// </summary>
	public static readonly TexSymbol Semicolon = new(() => ";");

	/// <summary>
	/// The equals sign written in front of a value.
	/// </summary>
	public static string EqualWithMetadata => EquationFormatConfig.FormattedEquals;

	public static string FormattedSemicolon => EquationFormatConfig.FormattedSemicolon;

	public static string NumberUnitSpace => EquationFormatConfig.SpaceBetweenNumberAndUnit;

	/// <summary>
	/// Turns HTML sub- and superscripts into LaTeX ones and decodes HTML entities, so a symbol given
	/// in HTML reads right in LaTeX: "f&lt;sub&gt;y&lt;/sub&gt;" becomes "f_{y}".
	/// </summary>
	public static string ReplaceHtmlByTex(string text)
	{
		return WebUtility.HtmlDecode(text.Replace("<sub>", "_{").Replace("</sub>", "}").Replace("<sup>", "^{").Replace("</sup>", "}"));
	}
}

/// <summary>
/// Base of the comparison operators; the sign is surrounded by EquationFormatConfig.SpaceAroundComparison.
/// </summary>
public abstract class DocumentLaTeXComparison : DocumentOperator, IDocumentOperator
{
	private readonly string _tex;

	protected DocumentLaTeXComparison(string tex)
	{
		_tex = tex;
	}

	public string Value => EquationFormatConfig.SpaceAroundComparison + _tex + EquationFormatConfig.SpaceAroundComparison;

	public string Symbol => Value;
}

public class DocumentLaTeXGreaterThanOrEqualTo : DocumentLaTeXComparison
{
	public DocumentLaTeXGreaterThanOrEqualTo() : base("\\geq") { }
}

public class DocumentLaTeXLessThanOrEqualTo : DocumentLaTeXComparison
{
	public DocumentLaTeXLessThanOrEqualTo() : base("\\leq") { }
}

public class DocumentLaTeXGreater : DocumentLaTeXComparison
{
	public DocumentLaTeXGreater() : base(">") { }
}

public class DocumentLaTeXLess : DocumentLaTeXComparison
{
	public DocumentLaTeXLess() : base("<") { }
}
