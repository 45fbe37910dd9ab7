namespace MelnoVex;

/// <summary>
/// Global configuration for equation text wrapping and spacing.
/// </summary>
public static class EquationFormatConfig
{
    #region LaTeX Spacing Configuration

    /// <summary>
    /// Space between number and unit in equations.
    /// Default is "\;" (thin space). Can be changed for different LaTeX styles.
    /// </summary>
    public static string SpaceBetweenNumberAndUnit { get; set; } = "\\;";

    /// <summary>
    /// Space before equals sign '='. Default is "" (no space).
    /// </summary>
    public static string SpaceBeforeEquals { get; set; } = "";

    /// <summary>
    /// Space after equals sign '='. Default is "" (no space).
    /// </summary>
    public static string SpaceAfterEquals { get; set; } = "";

    /// <summary>
    /// The formatted equals sign with spacing: "SpaceBeforeEquals + "=" + SpaceAfterEquals".
    /// Use this in LaTeX output instead of hardcoded " = " or "=".
    /// </summary>
    public static string FormattedEquals => SpaceBeforeEquals + "=" + SpaceAfterEquals;

    /// <summary>
    /// Space after semicolon ';'. Default is "\;" (LaTeX thin space).
    /// </summary>
    public static string SpaceAfterSemicolon { get; set; } = "\\;";

    /// <summary>
    /// The formatted semicolon with spacing: ";" + SpaceAfterSemicolon.
    /// </summary>
    public static string FormattedSemicolon => ";" + SpaceAfterSemicolon;

    /// <summary>
    /// Space around comparison operators (≤, ≥, &lt;, &gt;). Default is " ".
    /// </summary>
    public static string SpaceAroundComparison { get; set; } = " ";

    #endregion
}
