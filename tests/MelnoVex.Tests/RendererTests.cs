/*
 * Tests BlockHtmlRenderer, which turns each kind of document block into HTML. Paragraph text
 * becomes one span per text part, carrying either its literal text (dt-s) or its translation key
 * (dt-k). LaTeX blocks are wrapped in \( \) delimiters for KaTeX, and content and table blocks
 * compose the markup of their child blocks. Expected strings are compared after Flat strips tabs
 * and line breaks. One test switches CurrentCulture to de-DE and restores it, to show that image
 * sizes are written independently of culture.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace MelnoVex.Tests;

public class RendererTests
{
    /// <summary>
    /// The writer indents with tabs and new lines; the tests compare the markup without them.
    /// </summary>
    internal static string Flat(string html) => Regex.Replace(html, "[\t\r\n]", "");

    private static string Render(IDocumentBlock block) => Flat(BlockHtmlRenderer.Render(block));

    /// <summary>
    /// Its Kind is Paragraph, yet rendering it throws NotSupportedException, so the renderer
    /// chooses by the concrete block type and not by Kind alone.
    /// </summary>
    private sealed class UnknownBlock : IDocumentBlock
    {
        public DocumentBlockKind Kind => DocumentBlockKind.Paragraph;
        public bool AllowPageBreakInside => true;
    }

    [Fact]
    public void Paragraphs_write_one_span_per_text_part()
    {
        // Literal text is escaped both in the dt-s attribute and in the span content; a paragraph
        // without a CSS class still writes class="".
        Assert.Equal("<p class=\"note\"><span class=\"convert\" dt-s=\"a &lt; b &amp; c\">a &lt; b &amp; c</span></p>",
            Render(new ParagraphBlock(LocalizedString.Literal("a < b & c"), "note")));
        Assert.Equal("<p class=\"\"><span class=\"convert\" dt-k=\"MASS\">Mass</span></p>",
            Render(new ParagraphBlock(LocalizedString.Translated("MASS"))));
        // Three parts yield only two spans, because the empty part writes nothing.
        Assert.Equal("<p class=\"\"><span class=\"convert\" dt-k=\"MASS\">Mass</span><span class=\"convert\" dt-s=\":\">:</span></p>",
            Render(new ParagraphBlock(LocalizedString.Translated("MASS") + ":" + LocalizedString.Empty)));
        Assert.Equal("", BlockHtmlRenderer.Render(null));
    }

    [Fact]
    public void Latex_blocks_are_handed_to_katex_and_errors_are_red()
    {
        // Without an error the LaTeX is written bare inside \( \), with < escaped; with an error
        // it is wrapped in a red equation div.
        Assert.Equal("\\(a&lt;b\\)", Render(new EquationBlock("a<b")));
        Assert.Equal("<div class=\"equation\" style=\"color:red;\">\\(x=1\\)</div>", Render(new EquationBlock("x=1", hasError: true)));
        Assert.Equal("\\(x \\leq 1\\)", Render(new InequalityBlock("x \\leq 1")));
        Assert.Equal("<div class=\"equation\" style=\"color:red;\">\\(1.5&lt;d&lt;6\\)</div>", Render(new InequalityBlock("1.5<d<6", true)));
        Assert.Equal("\\(m = 1\\)", Render(new VariableListBlock("m = 1", null)));
        Assert.Equal("<div class=\"equation\" style=\"color:red;\">\\(m = 1\\)</div>", Render(new VariableListBlock("m = 1", null, true)));
    }

    [Fact]
    public void Explanations_page_breaks_and_images_render()
    {
        // The symbol's LaTeX \sigma_{Rd} becomes HTML markup, which is escaped inside dt-s but
        // written raw as content; the explanation key follows the " ... " separator as a
        // translated span.
        Assert.Equal(
            "<p class=\"explanation\"><span class=\"convert\" dt-s=\"&amp;sigma;&lt;sub&gt;Rd&lt;/sub&gt;\">&sigma;<sub>Rd</sub></span>"
            + "<span class=\"convert\" dt-s=\" ... \"> ... </span><span class=\"convert\" dt-k=\"MASS\">Mass</span></p>",
            Render(new ExplanationBlock(new DocValue(1, "\\sigma_{Rd}", "MPa", explanation: "MASS"), "explanation")));
        // Without an explanation only the symbol and the separator are written.
        Assert.Equal("<p class=\"\"><span class=\"convert\" dt-s=\"x\">x</span><span class=\"convert\" dt-s=\" ... \"> ... </span></p>",
            Render(new ExplanationBlock(DocValue.From(new VarValue(1, "x", "m")))));
        Assert.Equal("<br />", Render(new PageBreakBlock()));
        // Inline SVG text is written as is, and the path is not used.
        Assert.Equal("<svg/>", Render(new ImageBlock("<svg/>", "ignored")));
        var culture = CultureInfo.CurrentCulture;
        // de-DE writes 120,5, so the expected 120.5 shows that sizes are formatted without the
        // current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal("<img src=\"beam.png\" alt=\"Beam\" width=\"120.5\" height=\"80\" />", Render(new ImageBlock(null, "beam.png", 120.5, 80, "Beam")));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        // An empty SVG string falls back to an img tag just as null does; without size or alt text
        // only src is written.
        Assert.Equal("<img src=\"beam.png\" />", Render(new ImageBlock("", "beam.png")));
        // With neither SVG nor path the image writes nothing.
        Assert.Equal("", Render(new ImageBlock(null, null)));
        Assert.Throws<NotSupportedException>(() => BlockHtmlRenderer.Render(new UnknownBlock()));
    }

    [Fact]
    public void Content_blocks_lay_out_the_sides_that_have_content()
    {
        var left = new IDocumentBlock[] { new PageBreakBlock() };
        var right = new IDocumentBlock[] { new ImageBlock("<svg/>", null) };
        var header = new IDocumentBlock[] { new ImageBlock("<h/>", null) };

        // A ratio config gives a grid with columns 2fr 1fr, and the header blocks are written at
        // the top of the left side.
        Assert.Equal(
            "<div class=\"content-block\" style=\"display: grid; grid-template-columns: 2fr 1fr\"><div class=\"content-block-left\"><h/><br /></div>"
            + "<div class=\"content-block-right\"><svg/></div></div>",
            Render(new ContentBlock(left, right, header, null, ContentBlockConfig.Ratio(2, 1))));
        // With the default config the left side gets a fixed 220px flex column.
        Assert.Equal(
            "<div class=\"content-block\"><div class=\"content-block-left\" style=\"flex: 0 0 220px; max-width: 220px\"><br /></div>"
            + "<div class=\"content-block-right\"><svg/></div></div>",
            Render(new ContentBlock(left, right)));
        // When only one side has content, it is written full width in content-block-full.
        Assert.Equal("<div class=\"content-block-full\"><svg/></div>", Render(new ContentBlock(null, right)));
        // With only a left side, the header and the left blocks are written inline without any
        // wrapper div.
        Assert.Equal("<h/><br />", Render(new ContentBlock(left, null, header)));
        // Headers alone, or sides that render to nothing, leave the block empty.
        Assert.Equal("", Render(new ContentBlock([new ImageBlock(null, null)], null, header, header)));
    }

    [Fact]
    public void Tables_render_header_cells_notes_and_explanations()
    {
        var table = new TableBlock(
            [TableColumnDef.Numeric("F", "kN"), TableColumnDef.Text("x", LocalizedString.Translated("MASS")), TableColumnDef.Text("y"), TableColumnDef.Picture(), TableColumnDef.Empty()],
            [new TableRowDef([new NumberCell(1.5, "F", "kN", "kN", "Kilonewton", "1.50"), new TextCell(LocalizedString.Literal("S355")), new PictureCell("ok"), new PictureCell("beam.png"), new EmptyCell()])],
            cssClass: " results  wide ",
            notes: [LocalizedString.Literal("Note 1")],
            explanations: [new TableExplanation("F", LocalizedString.Literal("Force"))]);

        // The class attribute is trimmed and inner spaces collapse to one. The numeric header adds
        // its unit in brackets, and the number cell carries the raw value, unit key and unit name
        // as attributes while showing its preformatted text. A picture value of "ok" becomes an
        // icon div, whereas "beam.png" becomes an img tag. Explanations come before notes.
        Assert.Equal(
            "<table class=\"results wide\"><thead><tr>"
            + "<th class=\"cellLeftAlignment\"><span class=\"convert\" dt-s=\"F [kN]\">F [kN]</span></th>"
            + "<th class=\"cellLeftAlignment\"><span class=\"convert\" dt-k=\"MASS\">Mass</span></th>"
            + "<th class=\"cellLeftAlignment\"><span class=\"convert\" dt-s=\"y\">y</span></th>"
            + "<th class=\"cellLeftAlignment\"></th><th class=\"cellLeftAlignment\"></th>"
            + "</tr></thead><tbody><tr>"
            + "<td class=\"cellRightAlignment convert\" dt-v=\"1.5\" dt-u=\"kN\" dt-t=\"Kilonewton\">1.50</td>"
            + "<td class=\"cellLeftAlignment\"><span class=\"convert\" dt-s=\"S355\">S355</span></td>"
            + "<td><div class=\"icon icon-ok\"></div></td><td><img src=\"beam.png\" /></td><td class=\"cellLeftAlignment\"></td>"
            + "</tr></tbody></table>"
            + "<div class=\"explanation\"><table class=\"explanation\"><tbody><tr>"
            + "<td class=\"cellLeftAlignment\"><span class=\"convert\" dt-s=\"F\">F</span></td>"
            + "<td class=\"cellLeftAlignment\"><span class=\"convert\" dt-s=\"Force\">Force</span></td></tr></tbody></table></div>"
            + "<div class=\"note\"><table class=\"note\"><tbody><tr><td class=\"cellLeftAlignment\"><span class=\"convert\" dt-s=\"Note 1\">Note 1</span></td></tr></tbody></table></div>",
            Render(table));

        // With showHeader false there is no thead, and without a CSS class the table has no class
        // attribute at all.
        Assert.Equal("<table><tbody><tr><td class=\"cellLeftAlignment\"></td></tr></tbody></table>",
            Render(new TableBlock([TableColumnDef.Empty()], [new TableRowDef([new EmptyCell()])], showHeader: false, notesCssClass: "")));
        // A table without rows writes nothing, even when it has notes.
        Assert.Equal("", Render(new TableBlock([TableColumnDef.Empty()], [], notes: [LocalizedString.Literal("n")])));
    }
}
