/*
 * Tests how variables render as LaTeX equation text and as formatted HTML text. Equation text is
 * symbol = value, a \; space, a %{...}% marker holding the unit key and unit name, a line break,
 * then the unit's LaTeX symbol. A variables list joins its items with ;\;.
 */
namespace MelnoVex.Tests;

public class VariableListTests
{
    private static readonly IUnits Units = new TestUnits();
    private static readonly VarValue Mass = new(12.5, "m", "kg");
    private static readonly VarValue Acceleration = new(9.81, "a_{x}", "m/s2");

    [Fact]
    public void Variables_render_as_symbol_value_and_unit()
    {
        Assert.Equal("m = 12.50\\;%{dt-u:kg,dt-t:Kilogram}%\nkg", Mass.ToExpressEquation(Units).GetStringEquation());
        // The marker carries the unit key m/s2 and the unit name, while the trailing text is the
        // LaTeX symbol m/s^{2}.
        Assert.Equal(
            "m = 12.50\\;%{dt-u:kg,dt-t:Kilogram}%\nkg;\\;a_{x} = 9.81\\;%{dt-u:m/s2,dt-t:MeterPerSecondSquared}%\nm/s^{2}",
            new VariablesListEquation(Units, Mass, Acceleration).GetStringEquation());
        // Without a unit text only the value follows.
        Assert.Equal("n = 3.00\\;", new VarValue(3, "n", "").ToExpressEquation(Units).GetStringEquation());
        // A value built from two texts renders as label = text.
        Assert.Equal("Grade = S355", new DocumentExpressValue(LocalizedString.Literal("Grade"), LocalizedString.Literal("S355")).GetStringEquation());
        // A null document value renders as an empty string.
        Assert.Equal("", new DocumentExpressValue((IDocumentValue)null).GetStringEquation());
    }

    [Fact]
    public void Formatted_text_follows_the_format()
    {
        Assert.Equal("m = 12.50 kg", Mass.ToFormattedText(Units).Value);
        // VarFormat chooses which of symbol, value and unit appear and how they are joined.
        Assert.Equal("m", Mass.ToFormattedText(Units, VarFormat.Symbol).Value);
        Assert.Equal("12.50", Mass.ToFormattedText(Units, VarFormat.Value).Value);
        Assert.Equal("12.50 kg", Mass.ToFormattedText(Units, VarFormat.ValueUnit).Value);
        Assert.Equal("m [kg]", Mass.ToFormattedText(Units, VarFormat.SymbolWithUnit).Value);
        // Symbols and units come out as HTML.
        Assert.Equal("a<sub>x</sub> = 9.81 m/s<sup>2</sup>", Acceleration.ToFormattedText(Units).Value);
        // The \mathrm wrapper is dropped, and \sigma becomes the HTML entity.
        Assert.Equal("&sigma;<sub>Rd</sub>", new VarValue(1, "\\sigma_{\\mathrm{Rd}}", "").ToFormattedText(Units, VarFormat.Symbol).Value);
    }
}
