/*
 * Checks that each inline block builder yields the right block type with the expected LaTeX body,
 * error flag and references. The shared values satisfy 10 × 9.81 = 98.1, so equations built from
 * them are valid unless a test changes a unit. WeightBlock shows a subclass that fills itself in
 * OnInitilize, and the last test covers how the variable-list constructors set trailing
 * semicolons.
 */
namespace MelnoVex.Tests;

public class BlockBuilderTests
{
    private static readonly IUnits Units = new TestUnits();
    private static readonly VarValue Mass = new(10, "m", "kg");
    private static readonly VarValue Acceleration = new(9.81, "a", "m/s2");
    private static readonly VarValue Force = new(98.1, "F", "N");

    /// <summary>
    /// Combines an equation, a variable and a clause-only reference; the test expects the
    /// references in adding order, "4.1" from the equation before "5.2".
    /// </summary>
    private sealed class WeightBlock(IUnits units) : EquationBlockBuilder(units)
    {
        protected override void OnInitilize()
        {
            AddEquation((Mass * Acceleration == Force).WithReference("EN 1991", "4.1").BuildWithReferences(_units));
            AddVariables(Mass);
            AddReference("5.2");
        }
    }

    [Fact]
    public void Equation_builders_give_equation_blocks()
    {
        // Expected equation body: symbols, then values, then the result followed by a marker
        // holding the unit key and name, a newline and the unit symbol.
        var line = "F=m a=10.00 \\times 9.81=98.1\\;%{dt-u:N,dt-t:Newton}%\nN";
        var block = Assert.IsType<EquationBlock>(new InlineEquationBlockBuilder(Units, (Mass * Acceleration == Force).WithReference("EN 1990", "6.1")).ToBlock());
        Assert.Equal(line, block.LatexBody);
        Assert.False(block.HasError);
        Assert.Equal(new Reference("EN 1990", "6.1"), Assert.Single(block.References));

        // Built without any WithReference, so the block gets an empty reference list.
        var built = (Mass * Acceleration == Force).BuildWithReferences(Units);
        Assert.Empty(((EquationBlock)new InlineEquationBlockBuilder(Units, built).ToBlock()).References);

        // WithReference takes either two strings or a tuple; clauses are kept in call order, A
        // then B.
        var expression = Mass.ToExpressEquation(Units).WithReference("EN 1990", "A").WithReference(("EN 1990", "B"));
        block = (EquationBlock)new InlineEquationBlockBuilder(Units, expression).ToBlock();
        Assert.Equal("m = 10.00\\;%{dt-u:kg,dt-t:Kilogram}%\nkg", block.LatexBody);
        Assert.Equal(["A", "B"], block.References.Select(r => r.Clause));

        // The subclass adds its equations once, in OnInitilize, joined with no separator.
        var weight = new WeightBlock(Units);
        block = (EquationBlock)weight.ToBlock();
        Assert.Equal(line + "m = 10.00\\;%{dt-u:kg,dt-t:Kilogram}%\nkg", block.LatexBody);
        Assert.Equal(["4.1", "5.2"], block.References.Select(r => r.Clause));
        // A second ToBlock yields the same body, so the equations are not added again.
        Assert.Equal(block.LatexBody, ((EquationBlock)weight.ToBlock()).LatexBody);
    }

    [Fact]
    public void Sides_that_disagree_mark_the_block_as_an_error()
    {
        // The result is 98.1 kN against a body of 98.1 N, which disagree once shown in their
        // units.
        var block = (EquationBlock)new InlineEquationBlockBuilder(Units, Mass * Acceleration == new VarValue(98.1, "F", "kN")).ToBlock();
        Assert.True(block.HasError);
    }

    [Fact]
    public void Html_in_a_symbol_becomes_tex_in_the_block()
    {
        // The HTML subscript in the symbol is expected to show as the TeX subscript f_{y}.
        var fy = new VarValue(355, "f<sub>y</sub>", "N");
        var block = (EquationBlock)new InlineEquationBlockBuilder(Units, Eq.C(355) == fy).ToBlock();
        Assert.StartsWith("f_{y}=355=355=355.0", block.LatexBody);
    }

    [Fact]
    public void Inequality_builders_give_inequality_blocks()
    {
        var builder = (Mass <= Force).WithReference("EN 1993", "6.1");
        var fromBuilder = Assert.IsType<InequalityBlock>(new InlineInequalityBlockBuilder(Units, builder).ToBlock());
        // Inequality bodies put the symbol comparison, ";\;", then the value comparison.
        Assert.Equal("m \\leq F;\\;10.00 \\leq 98.1", fromBuilder.LatexBody);
        Assert.Equal("6.1", Assert.Single(fromBuilder.References).Clause);

        // The builder and its built form give the same body, and the single reference is not
        // doubled.
        var fromBuilt = (InequalityBlock)new InlineInequalityBlockBuilder(Units, builder.BuildWithReferences(Units)).ToBlock();
        Assert.Equal(fromBuilder.LatexBody, fromBuilt.LatexBody);
        Assert.Single(fromBuilt.References);

        var interval = (InequalityBlock)new InlineInequalityBlockBuilder(Units, (Mass <= Force).And(Force <= Force.WithValue(120)).WithReference("EN", "9")).ToBlock();
        // An interval chains both comparisons and ends with a semicolon; its only reference is the
        // one set on the And result.
        Assert.Equal("m \\leq F \\leq F;\\;10.00 \\leq 98.1 \\leq 120.0;", interval.LatexBody);
        Assert.Equal("9", Assert.Single(interval.References).Clause);

        // Only the first equation is shown, but every one is checked.
        var several = new InlineInequalityBlockBuilder(Units);
        several.AddEquation((Mass <= Force).Build(Units));
        // This equation is valid in basic units but disagrees in shown units, which is what sets
        // HasError.
        several.AddEquation((Mass * Acceleration == new VarValue(98.1, "F", "kN")).Build(Units));
        var block = (InequalityBlock)several.ToBlock();
        Assert.Equal("m \\leq F;\\;10.00 \\leq 98.1", block.LatexBody);
        Assert.True(block.HasError);
    }

    [Fact]
    public void Variable_list_builders_give_variable_list_blocks()
    {
        var mass = "m = 10.00\\;%{dt-u:kg,dt-t:Kilogram}%\nkg";
        // Several variables are joined by ";\;" with no trailing separator by default.
        var block = Assert.IsType<VariableListBlock>(new InlineVariableListBlockBuilder(Units, Mass, Force).ToBlock());
        Assert.Equal(mass + ";\\;F = 98.1\\;%{dt-u:N,dt-t:Newton}%\nN", block.LatexBody);
        Assert.Equal(["m", "F"], block.Variables.Select(v => v.Symbol));
        Assert.False(block.TrailingSemicolon);

        // A leading true adds a single ";" at the end and sets TrailingSemicolon.
        block = (VariableListBlock)new InlineVariableListBlockBuilder(Units, true, Mass).ToBlock();
        Assert.Equal(mass + ";", block.LatexBody);
        Assert.True(block.TrailingSemicolon);

        // With false then true the ending becomes ";\;", still flagged as TrailingSemicolon.
        block = (VariableListBlock)new InlineVariableListBlockBuilder(Units, false, true, Mass).ToBlock();
        Assert.Equal(mass + ";\\;", block.LatexBody);
        Assert.True(block.TrailingSemicolon);

        // A built expression is rendered as its body only: Variables stays empty while its
        // reference is kept.
        block = (VariableListBlock)new InlineVariableListBlockBuilder(Units, Mass.ToExpressEquation(Units).WithReference("EN", "1")).ToBlock();
        Assert.Equal(mass, block.LatexBody);
        Assert.Empty(block.Variables);
        Assert.Equal("1", Assert.Single(block.References).Clause);
    }
}
