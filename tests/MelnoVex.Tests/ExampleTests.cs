/*
 * Runs the example's Main with the console redirected to a string and checks the HTML for a
 * variable, the equation, the check and a table cell.
 */
namespace MelnoVex.Tests;

public class ExampleTests
{
    [Fact]
    public void The_example_prints_its_report()
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            MelnoVex.Example.Program.Main();
        }
        finally
        {
            // Restored in finally so later tests write to the real console even if Main throws.
            Console.SetOut(console);
        }

        // Expected texts have no line break before the unit symbol, unlike block bodies in other
        // tests.
        var html = RendererTests.Flat(output.ToString());
        Assert.Contains("\\(m = 2500\\;%{dt-u:kg,dt-t:Kilogram}%kg\\)", html);
        Assert.Contains("\\(G=m g=2500 \\times 9.81=24525\\;%{dt-u:N,dt-t:Newton}%N\\)", html);
        Assert.Contains("\\(G \\leq F_{Rd};\\;24525 \\leq 40000\\;\\text{- OK}\\)", html);
        // 31392 is the second girder's weight, which appears only in the table.
        Assert.Contains("<td class=\"cellRightAlignment convert\" dt-v=\"31392\" dt-u=\"N\" dt-t=\"Newton\">31392</td>", html);
    }
}
