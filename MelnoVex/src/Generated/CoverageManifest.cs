using System;
using System.Collections.Generic;
using System.Linq;

namespace MelnoVex.Generated;

/// <summary>
/// Static coverage manifest for terminal report rendering.
/// </summary>
public static class CoverageManifest
{
    /// <summary>
    /// All equations in the codebase.
    /// </summary>
    public static readonly EquationInfo[] Equations = new EquationInfo[0];

    /// <summary>
    /// All tables in the codebase.
    /// </summary>
    public static readonly TableInfo[] Tables = new TableInfo[0];

    /// <summary>
    /// All Image() method calls in the codebase.
    /// </summary>
    public static readonly ImageMethodInfo[] ImageMethods = new ImageMethodInfo[0];

    /// <summary>
    /// Get equations by category.
    /// </summary>
    public static IEnumerable<EquationInfo> GetEquationsByCategory(string category)
    {
        // Exact, case-sensitive match; an unknown or null category yields an empty sequence.
        return Equations.Where(e => e.Category == category);
    }

    /// <summary>
    /// Get equations by ViewModel.
    /// </summary>
    public static IEnumerable<EquationInfo> GetEquationsByViewModel(string viewModelTypeName)
    {
        // Substring match, so a short name such as "Beam" also matches "BeamDetail" types;
        // Equations is empty, so every query returns nothing.
        return Equations.Where(e => e.ViewModelTypes.Any(v => v.Contains(viewModelTypeName)));
    }

    /// <summary>
    /// Get all distinct categories.
    /// </summary>
    public static IEnumerable<string> GetCategories()
    {
        // Distinct keeps the first-seen order of categories.
        return Equations.Select(e => e.Category).Distinct();
    }
}
