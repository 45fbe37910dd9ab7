/*
 * Tests the fluent TableBuilder. Rows of values are added, and header cells come from the first
 * row unless they are removed or replaced. GetTable writes HTML directly, while ToBlock produces a
 * TableBlock for BlockHtmlRenderer, and the last test checks that both give identical markup in
 * each layout. The Span, Th and Td helpers build the expected markup of literal text cells, and
 * Flat comes from RendererTests through the static import.
 */
using static MelnoVex.Tests.RendererTests;

namespace MelnoVex.Tests;

public class TableBuilderTests
{
    private static readonly IUnits Units = new TestUnits();
    /// <summary>
    /// Values are held in basic units; kN divides by 1000, so 1500 shows as 1.50 and dt-v carries
    /// 1.5.
    /// </summary>
    private static readonly VarValue Force = new(1500, "F", "kN");
    private static readonly VarValue Mass = new(12.5, "m", "kg");
    private static readonly VarValue F1 = new(1500, "F_{1}", "kN");
    private static readonly VarValue Sigma = new(2, "\\sigma_{Rd}", "m/s2");
    private static readonly LocalizedString Title = LocalizedString.Literal("Forces");

    private static string Span(string text) => $"<span class=\"convert\" dt-s=\"{text}\">{text}</span>";
    private static string Th(string text) => $"<th class=\"cellLeftAlignment\">{Span(text)}</th>";
    private static string Td(string text) => $"<td class=\"cellLeftAlignment\">{Span(text)}</td>";

    /// <summary>
    /// A value type the builder does not handle, used for the error path.
    /// </summary>
    private sealed class OtherValue : IDocumentValue
    {
        public string Value => "1";
        public string Symbol => "o";
    }

    [Fact]
    public void A_table_takes_its_header_from_the_first_row()
    {
        // Header labels come from the first row's symbols and units; WithValue changes only the
        // number, so 2000 shows as 2.00 kN.
        var html = Flat(TableBuilder.For(Units, Title).Row(Force, Mass).Row(Force.WithValue(2000), Mass).GetTable());
        Assert.Equal(
            "<table class=\"table-with-header\"><thead><tr>" + Th("F [kN]") + Th("m [kg]") + "</tr></thead><tbody>"
            + "<tr><td class=\"cellRightAlignment convert\" dt-v=\"1.5\" dt-u=\"kN\" dt-t=\"Kilonewton\">1.50</td>"
            + "<td class=\"cellRightAlignment convert\" dt-v=\"12.5\" dt-u=\"kg\" dt-t=\"Kilogram\">12.50</td></tr>"
            + "<tr><td class=\"cellRightAlignment convert\" dt-v=\"2\" dt-u=\"kN\" dt-t=\"Kilonewton\">2.00</td>"
            + "<td class=\"cellRightAlignment convert\" dt-v=\"12.5\" dt-u=\"kg\" dt-t=\"Kilogram\">12.50</td></tr></tbody></table>",
            html);
    }

    [Fact]
    public void Row_builders_add_every_kind_of_cell()
    {
        var html = Flat(TableBuilder.For(Units, Title)
            .Row(r => r.Add(Mass).Add(new StringVarValue("S355", "MATERIAL")).Add(LocalizedString.Translated("MASS"))
                .Add(new DocumentPictureValue("ok")).AddFormatted(Mass).AddLabel("Load", LocalizedString.Literal("Snow")).AddEmpty().Translate("MASS"))
            .PropertyRow(Force)
            .GetTable());

        // A StringVarValue heads its column with its translated label, and AddLabel with its own
        // label. Plain texts, formatted values and the empty and translated cells get empty text
        // headers, and the picture gets an empty th without a span.
        Assert.Contains("<thead><tr>" + Th("m [kg]") + Th("Material") + Th("") + "<th class=\"cellLeftAlignment\"></th>" + Th("") + Th("Load") + Th("") + Th("") + "</tr></thead>", html);
        Assert.Contains(
            "<tr><td class=\"cellRightAlignment convert\" dt-v=\"12.5\" dt-u=\"kg\" dt-t=\"Kilogram\">12.50</td>" + Td("S355")
            + "<td class=\"cellLeftAlignment\"><span class=\"convert\" dt-k=\"MASS\">Mass</span></td>"
            + "<td><div class=\"icon icon-ok\"></div></td>" + Td("m = 12.50 kg") + Td("Snow") + "<td class=\"cellLeftAlignment\"></td>"
            + "<td class=\"cellLeftAlignment\"><span class=\"convert\" dt-k=\"MASS\">Mass</span></td></tr>", html);
        // PropertyRow lays out one value as four cells: symbol, value, unit and an empty text.
        Assert.Contains("<tr>" + Td("F") + Td("1.50") + Td("kN") + Td("") + "</tr>", html);
    }

    [Fact]
    public void Headers_can_be_left_out_replaced_or_given()
    {
        Assert.DoesNotContain("<thead>", TableBuilder.For(Units, Title).Row(Force).WithoutHeader().GetTable());
        // WithFirstHeader replaces only the first header cell; the rest still come from the first
        // row.
        Assert.Contains("<thead><tr><th class=\"cellLeftAlignment\"><span class=\"convert\" dt-k=\"MASS\">Mass</span></th>" + Th("m [kg]") + "</tr></thead>",
            Flat(TableBuilder.For(Units, Title).Row(Force, Mass).WithFirstHeader(LocalizedString.Translated("MASS")).GetTable()));
        Assert.Contains("<thead><tr>" + Th("Mass") + Th("Value") + "</tr></thead>",
            Flat(TableBuilder.For(Units, Title).Row(Force, Mass).WithHeader(r => r.Translate("MASS").Add(LocalizedString.Literal("Value"))).GetTable()));
        // A builder without rows returns an empty string.
        Assert.Equal("", TableBuilder.For(Units, Title).GetTable());
    }

    [Fact]
    public void Summary_layouts_expand_each_value()
    {
        var row = new StringVarValue("S355", "MATERIAL");
        // The summary layout writes no thead. Each numeric value expands to symbol, " = ", value
        // and unit, and a string value gives just its text.
        Assert.Equal(
            "<table class=\"table-with-header\"><tbody><tr>" + Td("F") + Td(" = ") + Td("1.50") + Td("kN") + Td("S355") + "</tr></tbody></table>",
            Flat(TableBuilder.For(Units, Title).Row(r => r.Add(Force).Add(row)).WithSummaryLayout().GetTable()));
        // With a separator, the separator is appended to the symbol and the " = " cell is dropped.
        // The unit is put in brackets, and the string value's label appears with the separator.
        Assert.Equal(
            "<table class=\"table-with-header\"><tbody><tr>" + Td("F:") + Td("1.50") + Td("[kN]") + Td("Material:") + Td("S355") + "</tr></tbody></table>",
            Flat(TableBuilder.For(Units, Title).Row(r => r.Add(Force).Add(row)).WithSummaryLayout(":").GetTable()));
    }

    [Fact]
    public void Notes_explanations_and_css_classes_follow_the_table_type()
    {
        // This table type keeps notes and explanations; WithCssClass adds to the default class
        // rather than replacing it.
        var html = Flat(TableBuilder.For(Units, Title, TableType.TableResultsExplanationsNotes).Row(Force)
            .WithNote(LocalizedString.Literal("Design values")).WithExplanation("F", LocalizedString.Translated("MASS")).WithCssClass("wide").GetTable());
        Assert.StartsWith("<table class=\"table-with-header wide\">", html);
        Assert.EndsWith(
            "<div class=\"explanation\"><table class=\"explanation\"><tbody><tr>" + Td("F")
            + "<td class=\"cellLeftAlignment\"><span class=\"convert\" dt-k=\"MASS\">Mass</span></td></tr></tbody></table></div>"
            + "<div class=\"note\"><table class=\"note\"><tbody><tr>" + Td("Design values") + "</tr></tbody></table></div>", html);

        // Under the default table type the note is not written, and ReplaceCssClass drops the
        // default class.
        html = TableBuilder.For(Units, Title).Row(Force).WithNote(LocalizedString.Literal("n")).ReplaceCssClass("plain").GetTable();
        Assert.StartsWith("<table class=\"plain\">", html);
        Assert.DoesNotContain("note", html);
    }

    [Fact]
    public void Symbols_and_units_in_texts_reach_the_page_as_markup()
    {
        // LaTeX symbols become sub markup in headers and cells, and units use the HTML symbol
        // (m/s<sup>2</sup>).
        var html = Flat(TableBuilder.For(Units, Title).Row(F1, Sigma).Row(r => r.AddFormatted(Sigma)).PropertyRow(F1).GetTable());
        Assert.Contains("\">F<sub>1</sub> [kN]</span></th>", html);
        Assert.Contains("\">&sigma;<sub>Rd</sub> = 2.00 m/s<sup>2</sup></span></td>", html);
        Assert.Contains("\">F<sub>1</sub></span></td>", html);
    }

    [Fact]
    public void A_cell_of_an_unknown_value_type_stops_the_table()
    {
        var builder = TableBuilder.For(Units, Title).Row(r => r.Add(new OtherValue()));
        // GetTable throws for the unknown value type, while ToBlock turns that cell into an
        // EmptyCell.
        Assert.Throws<ArgumentException>(() => builder.GetTable());
        Assert.IsType<EmptyCell>(Assert.Single(((TableBlock)builder.ToBlock()).Rows[0].Cells));
    }

    [Fact]
    public void The_block_renders_as_the_table_does_in_each_layout()
    {
        // Two rows with different pictures and a negative value; the second row has one more cell
        // than the first.
        TableBuilder Build(TableType type = TableType.TableResults) => TableBuilder.For(Units, Title, type)
            .Row(r => r.Add(Force).AddLabel("Load", LocalizedString.Translated("MASS")).Add(new DocumentPictureValue("beam.png")))
            .Row(r => r.Add(Force.WithValue(-250)).AddLabel("Load", LocalizedString.Literal("Wind")).Add(new DocumentPictureValue("warning")).AddEmpty());

        var layouts = new[]
        {
            Build(),
            Build().WithoutHeader().WithCssClass("wide"),
            Build().WithFirstHeader(LocalizedString.Translated("MASS")),
            Build().WithHeader(r => r.Translate("MASS").Add(LocalizedString.Literal("Load")).Add(LocalizedString.Literal("Icon")).Add(LocalizedString.Literal("-"))),
            // Summary layouts without pictures, whose empty symbol and unit would be empty texts.
            TableBuilder.For(Units, Title).Row(Force, Mass).Row(r => r.Add(Mass).AddLabel("Load", LocalizedString.Literal("Wind"))).WithSummaryLayout(),
            TableBuilder.For(Units, Title).Row(Force, Mass).Row(r => r.Add(Mass).AddLabel("Load", LocalizedString.Literal("Wind"))).WithSummaryLayout(" ="),
            TableBuilder.For(Units, Title).Row(F1, Sigma).Row(r => r.AddFormatted(Sigma)),
            Build(TableType.TableResultsExplanationsNotes).WithNote(LocalizedString.Literal("Note")).WithExplanation("F", LocalizedString.Literal("Force")),
        };
        foreach (var table in layouts)
        {
            // Rendering the block must give exactly the markup GetTable writes.
            Assert.Equal(table.GetTable(), BlockHtmlRenderer.Render(table.ToBlock()));
        }
    }
}
