namespace MelnoVex.Model.Blocks;

/// <summary>
/// Per-table-row explanation entry. <c>HtmlSymbol</c> is the column's symbol the
/// explanation belongs to; <c>Text</c> is the localised description.
/// </summary>
public class TableExplanation
{
	public string HtmlSymbol { get; }
	public LocalizedString Text { get; }

	/// <summary>
	/// A null symbol becomes empty, so an explanation without a symbol matches a column whose
	/// symbol was also null.
	/// </summary>
	public TableExplanation(string htmlSymbol, LocalizedString text)
	{
		HtmlSymbol = htmlSymbol ?? string.Empty;
		Text = text;
	}
}
