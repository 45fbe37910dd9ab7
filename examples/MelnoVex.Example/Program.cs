/*
 * Builds an HTML calculation report for girders. Girder properties marked with Var get a symbol
 * and a unit key that the caller's Units set resolves, and the test code reads them through
 * generated Vars() wrappers. Report.Blocks yields, in order, a heading paragraph, one variable
 * list per VarItem from the generated Inputs method (which passes its equations to
 * RenderVariableList), a referenced weight equation, a resistance check and a table of every
 * girder. Main reports on the first girder and prints each block as HTML.
 */
using System.Globalization;
using DocumentKit;
using MelnoVex.Document;
using MelnoVex.Model;
using MelnoVex.Model.Blocks;
using MelnoVex.Render;

namespace MelnoVex.Example;

/// <summary>
/// The caller's own unit: values are kept in basic units and shown as value / factor.
/// </summary>
sealed class Unit(string symbol, string name, int digits, double factor = 1) : IUnit
{
    public string Symbol => symbol;
    public string HtmlSymbol => symbol;
    public string Name => name;
    public int NumberOfDigits => digits;
    public CultureInfo DocumentCultureInfo => CultureInfo.InvariantCulture;
    /// <summary>
    /// Shown value is the basic value divided by factor, so a factor of 1000 would show 98100 as
    /// 98.1; every unit below keeps the default 1 and shows stored values unchanged.
    /// </summary>
    public double FromBasic(double value) => value / factor;
    public double ToBasic(double value) => value * factor;
}

/// <summary>
/// The caller's own unit set, here a few metric units.
/// </summary>
sealed class Units : IUnits
{
    /// <summary>
    /// Keys are the Unit names used in Var attributes, not the TeX symbols ("m/s2" shows as
    /// m/s^{2}); each lookup below uses the indexer, so an unknown key throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<string, IUnit> _units = new()
    {
        ["kg"] = new Unit("kg", "Kilogram", 0),
        ["m/s2"] = new Unit("m/s^{2}", "MeterPerSecondSquared", 2),
        ["N"] = new Unit("N", "Newton", 0),
    };

    public IUnit GetUnit(string unitName) => _units[unitName];
    /// <summary>
    /// The dimension argument is the same key as in GetUnit, so convertIn and convertOut undo each
    /// other through ToBasic and FromBasic.
    /// </summary>
    public double convertOut(string dimension, double value) => _units[dimension].FromBasic(value);
    public double convertIn(string dimension, double value) => _units[dimension].ToBasic(value);
    public string Symbol(string dimension) => _units[dimension].Symbol;
    public int NumberOfDigits(string dimension) => _units[dimension].NumberOfDigits;
    public CultureInfo DocumentCultureInfo => CultureInfo.InvariantCulture;
    public UnitSystem UnitSystem => UnitSystem.METRIC;
}

/// <summary>
/// Name has no Var attribute, so it is no variable and appears only as plain text in the heading
/// and table label.
/// </summary>
public class Girder
{
    public string Name { get; set; }

    [Var(Symbol = "m", Unit = "kg")]
    public double Mass { get; set; }

    [Var(Symbol = "g", Unit = "m/s2")]
    public double Gravity { get; set; } = 9.81;

    /// <summary>
    /// Weight is stored, not computed: the equation in Blocks only checks it against Mass times
    /// Gravity, e.g. 2500 × 9.81 = 24525 for G1.
    /// </summary>
    [Var(Symbol = "G", Unit = "N")]
    public double Weight { get; set; }

    [Var(Symbol = "F_{Rd}", Unit = "N")]
    public double Resistance { get; set; }
}

record Settings(IUnits Units);

partial class Report(Girder girder)
{
    private readonly Settings _documentSettings = new(new Units());

    public Girder Girder => girder;

    /// <summary>
    /// The generator reads the Girder property named here and emits one equation per VarItem, Mass
    /// then Gravity, which reach RenderVariableList.
    /// </summary>
    [GenerateVariableList(ViewModelProperty = "Girder")]
    [VarItem("Mass")]
    [VarItem("Gravity")]
    private partial EquationBlockBuilder[] Inputs();

    /// <summary>
    /// Each equation gets its own inline variable-list builder, so every listed variable becomes a
    /// separate block.
    /// </summary>
    private EquationBlockBuilder[] RenderVariableList(List<DocumentEquation> equations) =>
        equations.Select(e => (EquationBlockBuilder)new InlineVariableListBlockBuilder(_documentSettings.Units, new BuiltExpression(e))).ToArray();

    public IEnumerable<IDocumentBlock> Blocks(IEnumerable<Girder> all)
    {
        var units = _documentSettings.Units;
        var v = girder.Vars();
        yield return new ParagraphBlock(LocalizedString.Literal("Girder " + girder.Name));
        foreach (var list in Inputs())
            yield return list.ToBlock();
        // Renders as "G=m g=2500 \times 9.81=24525" with the unit marker, carrying the clause
        // reference.
        yield return new InlineEquationBlockBuilder(units, (v.Mass * v.Gravity == v.Weight).WithReference("EN 1991-1-1", "4.1")).ToBlock();
        // The suffix appends "- OK" after the values, e.g. "24525 \leq 40000".
        yield return new InlineInequalityBlockBuilder(units, (v.Weight <= v.Resistance).WithSuffix("OK")).ToBlock();

        var table = TableBuilder.For(units, LocalizedString.Literal("Girders"));
        // Rows cover every girder in the argument, including the one the report is about.
        foreach (var g in all)
            table.Row(r => r.AddLabel("Girder", LocalizedString.Literal(g.Name)).Add(g.Vars().Mass).Add(g.Vars().Weight));
        yield return table.ToBlock();
    }
}

public static class Program
{
    public static void Main()
    {
        var girders = new[]
        {
            new Girder { Name = "G1", Mass = 2500, Weight = 24525, Resistance = 40000 },
            new Girder { Name = "G2", Mass = 3200, Weight = 31392, Resistance = 40000 },
        };
        // Only the first girder gets the equations and check; the second shows up only in the
        // table rows.
        foreach (var block in new Report(girders[0]).Blocks(girders))
            Console.WriteLine(BlockHtmlRenderer.Render(block));
    }
}
