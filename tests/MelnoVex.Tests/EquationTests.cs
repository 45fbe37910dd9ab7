/*
 * Tests equations made with VarValue operators: the built LaTeX line and references, validity with
 * and without tolerance, display modes, the static SpaceBeforeEquals setting, and a check of the
 * sides made in shown units.
 */
namespace MelnoVex.Tests;

public class EquationTests
{
    private static readonly IUnits Units = new TestUnits();
    private static readonly VarValue Mass = new(10, "m", "kg");
    private static readonly VarValue Acceleration = new(9.81, "a", "m/s2");
    private static readonly VarValue Force = new(98.1, "F", "N");

    [Fact]
    public void An_equation_builds_its_line_with_references()
    {
        var built = (Mass * Acceleration == Force).WithReference("EN 1990", "6.1").WithReference("4.2").BuildWithReferences(Units);

        Assert.Equal("F=m a=10.00 \\times 9.81=98.1\\;%{dt-u:N,dt-t:Newton}%\nN", built.Equation.GetStringEquation());
        // A clause-only reference gets an empty document string.
        Assert.Equal([("EN 1990", "6.1"), ("", "4.2")], built.References);
        // Sides agree, so the self-check passes and no special constant is returned.
        Assert.True(built.Equation.CheckItselfConverted());
        Assert.Null(built.Equation.SpecialConstantEquation());
    }

    [Fact]
    public void IsValid_compares_the_expression_with_the_result()
    {
        Assert.True((Mass * Acceleration == Force).IsValid);
        // Default validity rejects 98 against a product of 98.1.
        Assert.False((Mass * Acceleration == Force.WithValue(98)).IsValid);
        // Above magnitude 1 the tolerance is relative.
        Assert.True((Mass * Acceleration == Force.WithValue(98.1001)).IsValidWithTolerance(1e-5));
        Assert.False((Mass * Acceleration == Force.WithValue(98.1001)).IsValidWithTolerance(1e-7));
        // Equations are only made with ==; using != throws at once.
        Assert.Throws<NotSupportedException>(() => Mass * Acceleration != Force);
    }

    [Fact]
    public void Display_modes_choose_what_the_line_shows()
    {
        // Abbreviated drops the result symbol and result value from the line.
        var abbreviated = (Mass * Acceleration == Force).WithAbbreviatedSymbol().Build(Units);
        Assert.Equal("m a", abbreviated.Symbol);
        Assert.Equal("10.00 \\times 9.81", abbreviated.Value);

        // Value-only keeps the full symbol part but leaves the result off the values.
        var valueOnly = (Mass * Acceleration == Force).WithOnlyValue().Build(Units);
        Assert.Equal("F=m a", valueOnly.Symbol);
        Assert.Equal("10.00 \\times 9.81", valueOnly.Value);

        // SpaceBeforeEquals is static, so it is reset in finally to keep other tests on the
        // default.
        EquationFormatConfig.SpaceBeforeEquals = " ";
        try
        {
            Assert.Equal("F =m a =10.00 \\times 9.81", (Mass * Acceleration == Force).Build(Units) is var eq ? eq.Symbol + eq.Value : null);
        }
        finally
        {
            EquationFormatConfig.SpaceBeforeEquals = "";
        }
    }

    [Fact]
    public void Sides_that_disagree_in_the_shown_units_are_flagged()
    {
        // Valid in basic units, but 98.1 N shows as 0.10 kN next to a body of 98.1.
        var equation = Mass * Acceleration == new VarValue(98.1, "F", "kN");
        Assert.True(equation.IsValid);
        var line = equation.Build(Units);
        Assert.False(line.CheckItselfConverted());
        // The returned constant's value is 0.001, matched to nine decimal places.
        Assert.Equal(0.001, line.SpecialConstantEquation()!.Value, 9);

        // Within 1 % the sides agree.
        Assert.True((Mass * Acceleration == Force.WithValue(98.9)).Build(Units).CheckItselfConverted());
    }
}
