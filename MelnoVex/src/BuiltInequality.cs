using System.Collections.Generic;
using DocumentKit;

namespace MelnoVex;

/// <summary>
/// Container for built inequality with tracked normative references.
/// </summary>
public readonly struct BuiltInequality
{
    /// <summary>
    /// Gets the built inequality.
    /// </summary>
    public DocumentInequationInLine Inequality { get; }

    /// <summary>
    /// Gets the tracked references from all parts of the equation.
    /// </summary>
    public List<(string code, string clause)> References { get; }

    /// <summary>
    /// Gets whether any references were captured during building.
    /// </summary>
    public bool HasReferences => References != null && References.Count > 0;

    /// <summary>
    /// Initializes a new instance of BuiltInequality.
    /// </summary>
    public BuiltInequality(
        DocumentInequationInLine inequality,
        List<(string code, string clause)> references)
    {
        Inequality = inequality;
        // The list is stored as given, which may be null; HasReferences treats null and empty
        // alike.
        References = references;
    }
}
