using System;
using System.Collections.Generic;
using System.Linq;
using DCEHtml;

namespace MelnoVex;

/// <summary>
/// Configuration for ContentBlock layout using either CSS Grid or Flexbox.
/// </summary>
/// <remarks>
/// <para><strong>CSS Grid</strong> (when using fr units):
/// <code>
/// ContentBlockConfig.Ratio(2, 1)       // RightWidth = 1fr
/// ContentBlockConfig.SmallImage        // RightWidth = auto
/// </code>
/// </para>
/// <para><strong>Flexbox</strong> (when using fixed widths):
/// <code>
/// ContentBlockConfig.LargeImage        // LeftWidth = 300px
/// new ContentBlockConfig { RightWidth = "400px" }  // both fixed
/// </code>
/// </para>
/// <para><strong>Auto defaults:</strong> Both <see cref="LeftWidth"/> and
/// <see cref="RightWidth"/> default to <c>"auto"</c> (shrink to fit content).</para>
/// </remarks>
public class ContentBlockConfig
{
    /// <summary>
    /// Gets or sets the width of the left column.
    /// Values ending in "fr" use CSS Grid (recommended for equation + explanation).
    /// Values ending in "px" or "%" use Flexbox.
    /// Default is "auto".
    /// </summary>
    public string LeftWidth { get; set; } = "auto";

    /// <summary>
    /// Gets or sets the width of the right column.
    /// Values ending in "fr" use CSS Grid (recommended for responsive layouts).
    /// Values ending in "px" or "%" use Flexbox (for fixed images, etc.).
    /// </summary>
    public string RightWidth { get; set; } = "auto";

    /// <summary>
    /// Gets or sets the gap between columns.
    /// </summary>
    public string Gap { get; set; } = "20px";

    /// <summary>
    /// Gets or sets the vertical alignment of items.
    /// Default is "flex-start".
    /// </summary>
    public string VerticalAlign { get; set; } = "flex-start";

    /// <summary>
    /// Auto: both columns auto-sized (default).
    /// </summary>
    public static ContentBlockConfig Auto => new();

    /// <summary>
    /// Small image: left 150px, right auto.
    /// </summary>
    public static ContentBlockConfig SmallImage => new() { LeftWidth = "150px", RightWidth = "auto" };

    /// <summary>
    /// Icon: auto/auto, gap 10px.
    /// </summary>
    public static ContentBlockConfig Icon => new() { LeftWidth = "auto", RightWidth = "auto", Gap = "10px" };

    /// <summary>
    /// Medium image: left 220px, right auto.
    /// </summary>
    public static ContentBlockConfig MediumImage => new() { LeftWidth = "220px", RightWidth = "auto" };

    /// <summary>
    /// Large image: left 300px, right auto.
    /// </summary>
    public static ContentBlockConfig LargeImage => new() { LeftWidth = "300px", RightWidth = "auto" };

    /// <summary>
    /// Equal widths: 1fr 1fr (CSS Grid).
    /// </summary>
    public static ContentBlockConfig Equal => new() { LeftWidth = "1fr", RightWidth = "1fr" };

    /// <summary>
    /// Proportional ratio using CSS Grid fr units.
    /// </summary>
    public static ContentBlockConfig Ratio(int left, int right) =>
        new() { LeftWidth = $"{left}fr", RightWidth = $"{right}fr" };

    /// <summary>
    /// Returns true if this configuration should use CSS Grid (any value is in fr).
    /// </summary>
    internal bool UsesGrid => LeftWidth.EndsWith("fr") || RightWidth.EndsWith("fr");

    /// <summary>
    /// Builds the complete style string for the container (grid settings and alignment).
    /// </summary>
    public string? BuildContainerStyle()
    {
        var styles = new List<string>();

        // Add gap if not default
        if (Gap != "20px")
        {
            styles.Add("gap: " + Gap);
        }

        // Add vertical alignment if not default
        if (VerticalAlign != "flex-start")
        {
            styles.Add("align-items: " + VerticalAlign);
        }

        // Add grid style when using fr units
        if (UsesGrid)
        {
            // For example, Ratio(2, 1) gives "display: grid; grid-template-columns: 2fr 1fr".
            styles.Add("display: grid");
            styles.Add("grid-template-columns: " + LeftWidth + " " + RightWidth);
        }

        return styles.Count > 0 ? string.Join("; ", styles) : null;
    }

    /// <summary>
    /// Builds the width style for a column item (only for fixed-width values).
    /// Returns null for "auto" or fr values (they don't need inline styles).
    /// </summary>
    public static string? BuildItemStyle(string? width)
    {
        // Grid columns are sized by the container, so fr widths need no item style.
        if (string.IsNullOrEmpty(width) || width == "auto" || width.EndsWith("fr"))
            return null;

        // For example, "150px" gives "flex: 0 0 150px; max-width: 150px", which fixes the column
        // so it neither grows nor shrinks. Other units such as em return null.
        if (width.EndsWith("px") || width.EndsWith("%"))
            return "flex: 0 0 " + width + "; max-width: " + width;

        return null;
    }
}
