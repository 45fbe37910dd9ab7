using System.Collections.Generic;
using MelnoVex.Model;

namespace MelnoVex.Model.Blocks;

/// <summary>
/// A paragraph that contains one or more <c>varLink</c> annotations, carrying the
/// resolved <see cref="DocValue"/> list and its references.
/// </summary>
public class VariableListBlock : IDocumentBlock
{
	public string LatexBody { get; }
	public bool HasError { get; }
	public IReadOnlyList<DocValue> Variables { get; }
	public IReadOnlyList<Reference> References { get; }
	public bool TrailingSemicolon { get; }

	/// <summary>
	/// Null body and lists become empty, so readers can enumerate Variables and References without
	/// null checks.
	/// </summary>
	public VariableListBlock(
		string latexBody,
		IReadOnlyList<DocValue> variables,
		bool hasError = false,
		IReadOnlyList<Reference> references = null,
		bool trailingSemicolon = false)
	{
		LatexBody = latexBody ?? string.Empty;
		HasError = hasError;
		Variables = variables ?? System.Array.Empty<DocValue>();
		References = references ?? System.Array.Empty<Reference>();
		TrailingSemicolon = trailingSemicolon;
	}

	public DocumentBlockKind Kind => DocumentBlockKind.VariableList;
	/// <summary>
	/// A variable list is always kept on one page, whatever its length.
	/// </summary>
	public bool AllowPageBreakInside => false;
}
