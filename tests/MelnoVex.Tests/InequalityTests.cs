/*
 * Tests inequalities made from VarValue comparisons: satisfaction for each operator, the built
 * LaTeX line, suffixes, result checks, equations as sides, and intervals joined with And. The
 * values a = 1, x = 8 and b = 9 metres keep every case easy to trace.
 */
namespace MelnoVex.Tests;

public class InequalityTests
{
    private static readonly IUnits Units = new TestUnits();
    private static readonly VarValue Low = new(1, "a", "m");
    private static readonly VarValue X = new(8, "x", "m");
    private static readonly VarValue High = new(9, "b", "m");

    [Fact]
    public void Each_comparison_checks_and_builds()
    {
        Assert.True((X >= Low).IsSatisfied);
        Assert.False((X <= Low).IsSatisfied);
        Assert.True((X > Low).IsSatisfied);
        // A strict comparison of equal values fails while the non-strict one holds.
        Assert.False((X < X.WithValue(8)).IsSatisfied);
        Assert.True((X <= X.WithValue(8)).IsSatisfied);

        // Build writes the line whether or not it holds, e.g. the false "8.00 \leq 1.00".
        Assert.Equal("x \\geq a;\\;8.00 \\geq 1.00", (X >= Low).Build(Units).GetStringEquation());
        Assert.Equal("x \\leq a;\\;8.00 \\leq 1.00", (X <= Low).Build(Units).GetStringEquation());
        Assert.Equal("x > a;\\;8.00 > 1.00", (X > Low).Build(Units).GetStringEquation());
        Assert.Equal("x < a;\\;8.00 < 1.00", (X < Low).Build(Units).GetStringEquation());
    }

    [Fact]
    public void Suffix_result_check_and_equations_extend_the_line()
    {
        Assert.Equal("x \\leq b;\\;8.00 \\leq 9.00\\;\\text{- OK}", (X <= High).WithSuffix("OK").Build(Units).GetStringEquation());

        var eta = new VarValue(0.889, "\\eta", "");
        var one = new VarValue(1, "1", "");
        // A result check makes a three-part inequation, with η shown to two digits as 0.89.
        var check = (X <= High).WithResultCheck(eta, new VarValue(0.889, "x/b", ""), one).Build(Units);
        Assert.IsType<ThreePartInequation>(check);
        Assert.Equal("x \\leq b;8.00 \\leq 9.00;\\eta=0.89 \\leq 1.00=0.89", check.GetStringEquation());

        // A suffix wins over a result check.
        Assert.IsNotType<ThreePartInequation>((X <= High).WithResultCheck(eta, one).WithSuffix("OK").Build(Units));

        // 1 + 8 == 9 is a valid equation, later used on either side of a comparison.
        var sum = Low + X == High;
        // WithRightEquation adds the right equation's symbols and operands, then a third part
        // comparing results with units.
        Assert.Equal(
            "x \\leq b=a+x;\\;8.00 \\leq =1.00+8.00;\\;8.00\\;m \\leq 9.00\\;m",
            (X <= Low + X).WithRightEquation(sum).Build(Units).GetStringEquation());
        // An equation on the left shows its symbols and operands, then its result against x with
        // units.
        var built = (sum >= X).WithReference("EN 1993", "6.2").BuildWithReferences(Units);
        Assert.Equal("b=a+x \\geq x;\\;=1.00+8.00 \\geq 8.00;\\;9.00\\;m \\geq 8.00\\;m", built.Inequality.GetStringEquation());
        Assert.Equal([("EN 1993", "6.2")], built.References);
    }

    [Fact]
    public void An_interval_joins_two_comparisons()
    {
        var interval = (Low <= X).And(X <= High).WithReference("EN 1992", "9.2");
        // An interval line ends with a semicolon after the value chain.
        Assert.Equal("a \\leq x \\leq b;\\;1.00 \\leq 8.00 \\leq 9.00;", interval.Build(Units).GetStringEquation());

        var built = interval.BuildWithReferences(Units);
        Assert.Equal([("EN 1992", "9.2")], built.References);
        // References of the two comparisons are not carried over.
        Assert.Empty((Low <= X).And((X <= High).WithReference("x", "y")).BuildWithReferences(Units).References);
    }

    [Fact]
    public void An_equation_on_the_left_is_compared_by_its_result()
    {
        var force = new VarValue(98.1, "F", "N");
        var resistance = new VarValue(150, "R", "N");
        var equation = new VarValue(10, "m", "kg") * new VarValue(9.81, "a", "m/s2") == force;

        // The equation's result 98.1 is used, so it is at most 150 but not at least 150.
        Assert.True((equation <= resistance).IsSatisfied);
        Assert.False((equation >= resistance).IsSatisfied);
        Assert.Equal("F \\leq R \\leq R_{max};\\;98.1 \\leq 150.0 \\leq 200.0;",
            (equation <= resistance).And(resistance <= new VarValue(200, "R_{max}", "N")).Build(Units).GetStringEquation());
    }
}
