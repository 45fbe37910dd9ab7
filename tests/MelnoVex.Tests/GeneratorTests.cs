/*
 * Declares view models with Var properties, one inherited, and a report whose generated Loads
 * method turns VarItem entries into variable lists. The tests check that the Vars() wrappers carry
 * value, symbol, unit, explanation and format, and that items are filtered by their conditions and
 * sorted by Order before reaching RenderVariableList.
 */
using DocumentKit;
using MelnoVex.Document;

namespace MelnoVex.Tests;

/// <summary>
/// Length is declared here, yet Beam.Vars() exposes it as well, and BeamBase gets its own wrapper.
/// </summary>
public class BeamBase
{
    [Var(Symbol = "L", Unit = "m")]
    public double Length { get; set; }
}

public class Beam : BeamBase
{
    [Var(Symbol = "m", Unit = "kg")]
    public double Mass { get; set; }

    [Var(Symbol = "a", Unit = "m/s2", Explanation = "MASS")]
    public double Acceleration { get; set; }

    /// <summary>
    /// Format "f3" makes 98.1 show as "98.100".
    /// </summary>
    [Var(Symbol = "F", Unit = "N", Format = "f3")]
    public double Force { get; set; }

    /// <summary>
    /// There is no Symbol here; the test expects "Mass" as the symbol of this translation-key
    /// variable.
    /// </summary>
    [Var(TranslationKey = "MASS", Unit = "kg")]
    public double Load { get; set; }

    /// <summary>
    /// String and LocalizedString variables are read with ToStringValue, giving the symbol
    /// "Material".
    /// </summary>
    [Var(TranslationKey = "MATERIAL")]
    public string Material { get; set; }

    [Var(TranslationKey = "MATERIAL")]
    public LocalizedString Grade { get; set; }
}

public record ReportSettings(IUnits Units);

public partial class BeamReport
{
    private readonly ReportSettings _documentSettings = new(new TestUnits());

    public Beam Beam { get; set; }

    public List<DocumentEquation> Rendered { get; private set; }

    /// <summary>
    /// Order -1 puts Force before the rest, WhenNotZero drops Length while it is 0, When keeps
    /// Acceleration only above 5, and the Suffix becomes a subscript, as in F_{\text{Ed}}.
    /// </summary>
    [GenerateVariableList(ViewModelProperty = "Beam")]
    [VarItem("Mass")]
    [VarItem("Length", WhenNotZero = true)]
    [VarItem("Acceleration", When = "vm.Acceleration > 5")]
    [VarItem("Force", Suffix = @"\text{Ed}", Order = -1)]
    private partial EquationBlockBuilder[] Loads();

    public EquationBlockBuilder[] Render() => Loads();

    private EquationBlockBuilder[] RenderVariableList(List<DocumentEquation> equations)
    {
        Rendered = equations;
        // One builder per equation, so three shown items give three blocks.
        return equations.Select(e => (EquationBlockBuilder)new InlineVariableListBlockBuilder(_documentSettings.Units, new BuiltExpression(e))).ToArray();
    }
}

public class GeneratorTests
{
    private static readonly IUnits Units = new TestUnits();

    [Fact]
    public void Var_wrappers_give_values_with_their_metadata()
    {
        var beam = new Beam { Length = 4, Mass = 10, Acceleration = 9.81, Force = 98.1, Load = 3, Material = "S355", Grade = LocalizedString.Literal("A") };
        var vars = beam.Vars();

        Assert.Equal((10d, "m", "kg"), (vars.Mass.Value, vars.Mass.Symbol, vars.Mass.Unit));
        Assert.Equal((4d, "L", "m"), (vars.Length.Value, vars.Length.Symbol, vars.Length.Unit));
        Assert.Equal("MASS", vars.Acceleration.Explanation);
        Assert.Equal("98.100", vars.Force.ToDocumentValue(Units).Value);
        Assert.Equal("Mass", vars.Load.ToDocumentValue(Units).Symbol);
        Assert.Equal(("Material", "S355"), (vars.Material.ToStringValue().Symbol, vars.Material.ToStringValue().Value));
        Assert.Equal("A", vars.Grade.ToStringValue().Value);
        Assert.True((vars.Mass * vars.Acceleration == vars.Force).IsValid);
        Assert.Equal(4, new BeamBase { Length = 4 }.Vars().Length.Value);
    }

    [Fact]
    public void Variable_lists_follow_their_items()
    {
        // Length 0 is dropped by WhenNotZero, leaving Force, Mass and Acceleration.
        var report = new BeamReport { Beam = new Beam { Length = 0, Mass = 10, Acceleration = 9.81, Force = 98.1 } };
        var blocks = report.Render();

        Assert.Equal(
            ["F_{\\text{Ed}} = 98.1\\;%{dt-u:N,dt-t:Newton}%\nN", "m = 10.00\\;%{dt-u:kg,dt-t:Kilogram}%\nkg", "a = 9.81\\;%{dt-u:m/s2,dt-t:MeterPerSecondSquared}%\nm/s^{2}"],
            report.Rendered.Select(e => e.GetStringEquation()));
        Assert.Equal(3, blocks.Length);

        // Length 4 now passes WhenNotZero while Acceleration 1 fails its When, so the list becomes
        // F, m, L.
        report.Beam.Length = 4;
        report.Beam.Acceleration = 1;
        report.Render();
        Assert.Equal(["F_{\\text{Ed}}", "m", "L"], report.Rendered.Select(e => e.Symbol));
    }
}
