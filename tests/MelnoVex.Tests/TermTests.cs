/*
 * Tests the Term expression tree built from Eq helpers and from operators on VarValue. Each term
 * evaluates to a number and renders two LaTeX strings: one with values shown in their display
 * units, one with symbols. Check compares the evaluation, both strings and the document value's
 * ConvertedValue, with numbers to 9 decimal places.
 */
namespace MelnoVex.Tests;

public class TermTests
{
    private static readonly IUnits Units = new TestUnits();
    private static readonly VarValue X = new(8, "x", "m");
    private static readonly VarValue Y = new(2, "y", "m");

    private static void Check(Term term, double expected, string value, string symbol)
    {
        Assert.Equal(expected, term.Evaluate(), 9);
        var doc = term.ToDocumentValue(Units);
        Assert.Equal(value, doc.Value);
        Assert.Equal(symbol, doc.Symbol);
        // The document value must expose the same number as Evaluate through IEvaluable.
        Assert.Equal(expected, ((IEvaluable)doc).ConvertedValue, 9);
    }

    [Fact]
    public void Eq_functions_evaluate_and_render_as_their_terms()
    {
        Check(Eq.Sqrt(X), Math.Sqrt(8), "\\sqrt{8.00}", "\\sqrt{x}");
        Check(Eq.Pow(X, 2), 64, "{8.00}^{2}", "{x}^{2}");
        Check(Eq.PowFrac(X, 1, 3), 2, "{8.00}^{\\frac{1}{3}}", "{x}^{\\frac{1}{3}}");
        // Eq.Div renders with a slash, while the / operator renders \frac.
        Check(Eq.Div(X, Y), 4, "8.00/2.00", "x/y");
        Check(X / Y, 4, "\\frac{8.00}{2.00}", "\\frac{x}{y}");
        // Max and min render as \left( \right) with ; between terms, and Eq.C(1) without decimals
        // prints as 1.
        Check(Eq.Max(X, Y), 8, "max \\left( 8.00; 2.00 \\right) ", "max \\left( x; y \\right) ");
        Check(Eq.Min(X, Y, Eq.C(1)), 1, "min \\left( 8.00; 2.00; 1 \\right) ", "min \\left( x; y; 1 \\right) ");
        Check(Eq.Abs(Y - X), 6, " \\lvert 2.00-8.00 \\rvert ", " \\lvert y-x \\rvert ");
        Check(Eq.Arctg(Eq.C(1)), Math.PI / 4, "arctg \\left( 1 \\right) ", "arctg \\left( 1 \\right) ");
        Check(Eq.ETimes(X, Y), 16, "8.00 \\times 2.00", "x \\times y");
        Check(Eq.Exp(Y, Eq.C(3)), 8, "{2.00}^{3}", "{y}^{3}");
        Check(Eq.ExpMinus(Eq.C(1)), Math.Exp(-1), "{e}^{-1}", "{e}^{-1}");
        Check(Eq.Sum(X), 8, "\\sum 8.00", "\\sum x");
        // The value string uses \times, but the symbol string sets a constant and a symbol side by
        // side.
        Check(Eq.C(2.5) * X, 20, "2.5 \\times 8.00", "2.5 x");
        // Eq.C(1.234, 2) shows 1.23 but evaluates with 1.234, so the sum is 4.234.
        Check(Eq.C(1.234, 2) + Eq.K(3), 4.234, "1.23+3", "1.23+3");
        // In the symbol string the two bracketed factors stand side by side without \times.
        Check(X.Paren() * Y.Bracket(), 16, " \\left( 8.00 \\right)  \\times  \\left[ 2.00 \\right] ", " \\left( x \\right)   \\left[ y \\right] ");
    }

    [Fact]
    public void Trigonometry_takes_degrees_and_renders_the_value_in_its_unit()
    {
        // Angles are held in degrees: 30 is shown in rad as 30 / (180/π) = 0.5236, and sin 30°
        // gives 0.5.
        var alpha = new VarValue(30, "\\alpha", "rad");
        Check(alpha.Sin(), 0.5, "sin \\left( 0.5236 \\right) ", "sin \\left( \\alpha \\right) ");
        // The argument raises the function to a power: cos² 30° = 0.75 and sin³ 30° = 0.125.
        Check(alpha.Cos(2), 0.75, "{cos}^2 \\left( 0.5236 \\right) ", "{cos}^2 \\left( \\alpha \\right) ");
        Check(alpha.Sin(3), 0.125, "{sin}^3 \\left( 0.5236 \\right) ", "{sin}^3 \\left( \\alpha \\right) ");
        // An operand that is itself an expression is evaluated as such.
        Check((alpha + alpha).Cos(), 0.5, "cos \\left( 0.5236+0.5236 \\right) ", "cos \\left( \\alpha+\\alpha \\right) ");
        Check(alpha.Tan(), Math.Tan(Math.PI / 6), "tan \\left( 0.5236 \\right) ", "tan \\left( \\alpha \\right) ");
        Check(alpha.Cot(), 1 / Math.Tan(Math.PI / 6), "cot \\left( 0.5236 \\right) ", "cot \\left( \\alpha \\right) ");
    }

    [Fact]
    public void Signs_stay_readable_in_sums_and_products()
    {
        var negative = new VarValue(-2, "b", "m");
        // A negative value brings its own minus, and a negative factor is bracketed.
        Check(X + negative, 6, "8.00-2.00", "x+b");
        Check(X * negative, -16, "8.00 \\times  \\left( -2.00 \\right) ", "x b");
        // An integer factor prints without decimals, bracketed in the value string.
        Check(X * -2, -16, "8.00 \\times  \\left( -2 \\right) ", "x -2");
        // 2 - 8 + 1 evaluates to -5.
        Check(2 - X + 1, -5, "2-8.00+1", "2-x+1");
        // Times appends factors: 8 × 2 × 8 = 128.
        Check(X.ToTerm().Times(Y, X), 128, "8.00 \\times 2.00 \\times 8.00", "x y x");
        // A single factor renders as itself, without a multiplication sign.
        Check(new ProductTerm(X.ToTerm()), 8, "8.00", "x");
    }

    [Fact]
    public void Max_and_min_accept_only_two_or_three_terms()
    {
        // One term and four terms both throw ArgumentException.
        Assert.Throws<ArgumentException>(() => new MaxTerm(X.ToTerm()));
        Assert.Throws<ArgumentException>(() => new MinTerm(X, Y, X, Y));
    }

    [Fact]
    public void Values_are_shown_in_their_unit_with_format_or_decimals()
    {
        var force = new VarValue(12345, "F", "kN");
        // 12345 in basic units / 1000 = 12.345 kN, shown with the unit's 2 digits as 12.35.
        Assert.Equal("12.35", force.ToDocumentValue(Units).Value);
        Assert.Equal("12.3", force.WithDecimalPlaces(1).ToDocumentValue(Units).Value);
        // A format wins over decimal places.
        Assert.Equal("12.345", force.WithDecimalPlaces(1).WithFormat("f3").ToDocumentValue(Units).Value);
        // Decimal places survive conversion to a term.
        Assert.Equal("12.3", force.WithDecimalPlaces(1).ToTerm().ToDocumentValue(Units).Value);
        Assert.Equal("-5.00", force.WithValue(-5000).ToDocumentValue(Units).Value);
        // WithAbsValue drops the sign from the shown value.
        Assert.Equal("5.00", force.WithValue(-5000).WithAbsValue().ToDocumentValue(Units).Value);
        // ToHtmlValue returns a DocumentDoubleValueHtml that honours the format.
        var html = force.WithFormat("f1").ToHtmlValue(Units);
        Assert.IsType<DocumentDoubleValueHtml>(html);
        Assert.Equal("12.3", html.Value);
    }
}
