namespace MelnoVex.Model;

public enum DocumentBlockKind
{
	Paragraph,
	Equation,
	Inequality,
	VariableList,
	Table,
	ContentBlock,
	Image,
	PageBreak,
	Explanation
}

/// <summary>
/// Composable block unit of the document model.
/// </summary>
public interface IDocumentBlock
{
	DocumentBlockKind Kind { get; }

	/// <summary>
	/// When <c>false</c>, the renderer should avoid splitting this block across a physical
	/// page boundary.
	/// </summary>
	bool AllowPageBreakInside { get; }
}
