namespace MelnoVex
{
    public static class Eq
    {
        // Start building an equation - no intermediate class needed
        public static Term V(VarValue varValue) => varValue.ToTerm();

        // Explicit constant methods for string constants
        public static ConstantTerm C(double value) => new ConstantTerm(value);
        public static ConstantTerm C(int value, int decimals = 0) => new ConstantTerm(value, decimals);
        public static ConstantTerm C(double value, int decimals) => new ConstantTerm(value, decimals);
        /// <summary>
        /// The numeric value defaults to 0, so a display-only constant such as C("π") evaluates as
        /// 0 unless a number is passed with it.
        /// </summary>
        public static ConstantTerm C(string display, double numeric = 0) => new ConstantTerm(display, numeric);

        // Constant methods for mathematical constants
        public static KConstantTerm K(double value) => new KConstantTerm(value);
        public static KConstantTerm K(int value, int decimals = 0) => new KConstantTerm(value, decimals);
        /// <summary>
        /// K constants are always rendered through DocumentKConstantValue, whereas C constants
        /// built from an int go through DocumentConstantValue.
        /// </summary>
        public static KConstantTerm K(string display, double numeric = 0) => new KConstantTerm(display, numeric);

        // Ternary/N-ary function methods
        public static MaxTerm Max(Term a, Term b) => new MaxTerm(a, b);
        /// <summary>
        /// Only two or three arguments are offered because MaxTerm and MinTerm throw
        /// ArgumentException for any other count.
        /// </summary>
        public static MaxTerm Max(Term a, Term b, Term c) => new MaxTerm(a, b, c);
        public static MinTerm Min(Term a, Term b) => new MinTerm(a, b);
        public static MinTerm Min(Term a, Term b, Term c) => new MinTerm(a, b, c);

        // Unary and power function methods
        public static ParenTerm Paren(Term inner) => new ParenTerm(inner);
        public static BracketTerm Bracket(Term inner) => new BracketTerm(inner);
        public static SqrtTerm Sqrt(Term inner) => new SqrtTerm(inner);
        public static AbsTerm Abs(Term inner) => new AbsTerm(inner);
        public static PowerTerm Pow(Term @base, Term exponent) => new PowerTerm(@base, exponent);
        /// <summary>
        /// The int exponent becomes a numeric ConstantTerm with 0 decimals, so Pow(x, 2) shows the
        /// plain digit 2.
        /// </summary>
        public static PowerTerm Pow(Term @base, int exponent) => new PowerTerm(@base, new ConstantTerm(exponent));
        public static FractionPowerTerm PowFrac(Term @base, int numerator, int denominator) => new FractionPowerTerm(@base, numerator, denominator);
        /// <summary>
        /// Div yields a DivideTerm, while Term's / operator yields a FractionTerm; both give the
        /// same value but render differently.
        /// </summary>
        public static DivideTerm Div(Term numerator, Term denominator) => new DivideTerm(numerator, denominator);
        public static ArctgTerm Arctg(Term inner) => new ArctgTerm(inner);
        public static ExplicitProductTerm ETimes(Term a, Term b) => new ExplicitProductTerm(a, b);
        public static ExpTerm Exp(Term @base, Term power) => new ExpTerm(@base, power);

        /// <summary>
        /// The negation happens inside ExpMinusTerm, so ExpMinus(x) evaluates e^(−x) and takes the
        /// positive power.
        /// </summary>
        public static ExpMinusTerm ExpMinus(Term power) => new ExpMinusTerm(power);

        // Special notation functions
        public static SumTerm Sum(Term template) => new SumTerm(template);
    }
}
