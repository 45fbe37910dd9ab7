/*
 * A fixed set of units for the tests, implementing IUnits over a dictionary keyed by unit name.
 * Each unit divides basic values by its factor for display, multiplies them back on the way in,
 * and uses the invariant culture. Tests get predictable symbols, HTML symbols, names and digit
 * counts from it.
 */
using System.Globalization;

// LocalizerProvider.GetText and EquationFormatConfig are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelnoVex.Tests;

/// <summary>
/// The caller's part: a unit shown as basic value / Factor.
/// </summary>
public sealed class TestUnit(string symbol, string htmlSymbol, string name, int digits, double factor = 1) : IUnit
{
    public string Symbol => symbol;
    public string HtmlSymbol => htmlSymbol;
    public string Name => name;
    public int NumberOfDigits => digits;
    public CultureInfo DocumentCultureInfo => CultureInfo.InvariantCulture;
    /// <summary>
    /// For kN with factor 1000, 1500 in basic units shows as 1.5.
    /// </summary>
    public double FromBasic(double value) => value / factor;
    public double ToBasic(double value) => value * factor;
}

public sealed class TestUnits : IUnits
{
    private static readonly Dictionary<string, IUnit> Known = new()
    {
        ["kg"] = new TestUnit("kg", "kg", "Kilogram", 2),
        ["m"] = new TestUnit("m", "m", "Meter", 2),
        ["m/s2"] = new TestUnit("m/s^{2}", "m/s<sup>2</sup>", "MeterPerSecondSquared", 2),
        ["N"] = new TestUnit("N", "N", "Newton", 1),
        ["kN"] = new TestUnit("kN", "kN", "Kilonewton", 2, 1000),
        ["%"] = new TestUnit("\\%", "%", "Percent", 0),
        // Angles are kept in degrees and shown in radians.
        ["rad"] = new TestUnit("rad", "rad", "Radian", 4, 180 / Math.PI),
        [""] = new TestUnit("", "", "None", 2),
    };

    /// <summary>
    /// An unknown name returns null, and the methods below call straight into the result, so they
    /// require a known name.
    /// </summary>
    public IUnit GetUnit(string unitName) => Known.GetValueOrDefault(unitName);
    public double convertOut(string dimension, double value) => GetUnit(dimension).FromBasic(value);
    public double convertIn(string dimension, double value) => GetUnit(dimension).ToBasic(value);
    public string Symbol(string dimension) => GetUnit(dimension).Symbol;
    public int NumberOfDigits(string dimension) => GetUnit(dimension).NumberOfDigits;
    public CultureInfo DocumentCultureInfo => CultureInfo.InvariantCulture;
    public UnitSystem UnitSystem => UnitSystem.METRIC;
}
