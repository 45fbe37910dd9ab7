using System.Linq;

namespace MelnoVex;

/// <summary>
/// Centralized constants for all HTML/CSS class names used across the application.
/// </summary>
public static class HtmlElementStyles
{
    // ============================================================
    // PARAGRAPHS
    // ============================================================

    /// <summary>Main title paragraph style.</summary>
    public const string ParagraphMainTitle = "paragraph-main-title";

    /// <summary>Table title paragraph style.</summary>
    public const string ParagraphTableTitle = "paragraph-table-title";

    /// <summary>Normal paragraph style.</summary>
    public const string ParagraphNormal = "paragraph-normal";

    /// <summary>Commentary/note paragraph style.</summary>
    public const string ParagraphCommentary = "paragraph-commentary";

    /// <summary>Page break paragraph style.</summary>
    public const string ParagraphPageBreak = "paragraph-page-break";

    /// <summary>Bold text style.</summary>
    public const string TextBold = "text-bold";

    /// <summary>Bold red text style (for warnings/errors).</summary>
    public const string TextBoldRed = "text-bold-red";

    // ============================================================
    // TABLES
    // ============================================================

    /// <summary>Generic table with header style.</summary>
    public const string TableWithHeader = "table-with-header";

    /// <summary>Results table style.</summary>
    public const string TableResults = "table-results";

    /// <summary>Internal forces table style.</summary>
    public const string TableInternalForces = "table-internal-forces";

    /// <summary>Check of ultimate table style.</summary>
    public const string TableCheckOfUltimate = "table-check-of-ultimate";

    /// <summary>Stress-strain response table style.</summary>
    public const string TableStressStrainResponse = "table-stress-strain-response";

    /// <summary>Cross-section characteristics table style.</summary>
    public const string TableCrossSectionCharacteristics = "table-cross-section-characteristics";

    /// <summary>Summary table style.</summary>
    public const string TableSummary = "table-summary";

    /// <summary>Properties table style (used by OperationSummaryTable, ResultProperties).</summary>
    public const string TableProperties = "table-properties";

    /// <summary>Nonconformities table style (used by NonconformitiesTable).</summary>
    public const string TableNonconformities = "table-nonconformities";

    /// <summary>Lateral stability table style (used by LateralStabilityTable).</summary>
    public const string TableLateralStability = "table-lateral-stability";

    // ============================================================
    // EQUATIONS
    // ============================================================

    /// <summary>Full equation block container.</summary>
    public const string EquationBlock = "equation-block";

    /// <summary>Inline equation reference (e.g., (1.3)).</summary>
    public const string EquationReference = "equation-reference";

    /// <summary>Equation row (used in grid display).</summary>
    public const string EquationRow = "equation-row";

    /// <summary>Equation row content wrapper.</summary>
    public const string EquationRowContent = "equation-row-content";

    /// <summary>Equation row reference cell.</summary>
    public const string EquationRowReference = "equation-row-reference";

    /// <summary>Note paragraph below equation.</summary>
    public const string Note = "note";

    /// <summary>Sub-note in equation block.</summary>
    public const string Explanation = "explanation";

    // ============================================================
    // CELLS
    // ============================================================

    /// <summary>Cell with right text alignment.</summary>
    public const string CellRightAlignment = "cellRightAlignment";

    /// <summary>Cell with left text alignment.</summary>
    public const string CellLeftAlignment = "cellLeftAlignment";

    /// <summary>Centered text in cell.</summary>
    public const string Convert = "convert";

    // ============================================================
    // CONTENT BLOCKS (two-column layout)
    // ============================================================

    /// <summary>Content block container (two-column layout).</summary>
    public const string ContentBlock = "content-block";

    /// <summary>Content block left column.</summary>
    public const string ContentBlockLeft = "content-block-left";

    /// <summary>Content block right column.</summary>
    public const string ContentBlockRight = "content-block-right";

    /// <summary>Content block full-width column.</summary>
    public const string ContentBlockFull = "content-block-full";

    // ============================================================
    // HELPER METHODS
    // ============================================================

    /// <summary>
    /// Combines multiple CSS class names into a space-separated string.
    /// </summary>
    /// <param name="classes">CSS class names to combine.</param>
    /// <returns>Space-separated CSS class string.</returns>
    public static string Combine(params string[] classes)
    {
        // Null and empty names are dropped, so optional classes can be passed without leaving
        // double spaces. For example, Combine(TableResults, null, CellRightAlignment) gives
        // "table-results cellRightAlignment".
        return string.Join(" ", classes.Where(c => !string.IsNullOrEmpty(c)));
    }
}
