using System.Globalization;

namespace MelnoVex
{
    // ==================== Base class ====================

    public abstract class Term
    {
        /// <summary>
        /// Recomputed on every call; EquationBuilder.ComputedValue calls this each time it is read,
        /// so a deep tree is walked once per read.
        /// </summary>
        public abstract double Evaluate();
        /// <summary>
        /// Builds a fresh document node tree on each call; IUnits supplies unit objects by name and
        /// the document culture for number formatting.
        /// </summary>
        public abstract IDocumentValue ToDocumentValue(IUnits units);

        // Operator overloads
        public static Term operator +(Term a, Term b) => new AddTerm(a, b);
        public static Term operator -(Term a, Term b) => new SubtractTerm(a, b);
        /// <summary>
        /// Each * makes a two-factor ProductTerm, so a * b * c nests one ProductTerm inside another
        /// instead of producing a single three-factor list.
        /// </summary>
        public static Term operator *(Term a, Term b) => new ProductTerm(a, b);
        /// <summary>
        /// Division by operator gives a FractionTerm, rendered as a stacked fraction; DivideTerm
        /// via Div computes the same quotient with a different layout.
        /// </summary>
        public static Term operator /(Term a, Term b) => new FractionTerm(a, b);

        // int overloads - convert int to ConstantTerm
        public static Term operator *(Term a, int b) => new ProductTerm(a, new ConstantTerm(b));
        /// <summary>
        /// An int operand becomes ConstantTerm(int), a numeric constant with 0 decimals that
        /// renders through DocumentConstantValue.
        /// </summary>
        public static Term operator *(int a, Term b) => new ProductTerm(new ConstantTerm(a), b);
        public static Term operator /(Term a, int b) => new FractionTerm(a, new ConstantTerm(b));
        public static Term operator /(int a, Term b) => new FractionTerm(new ConstantTerm(a), b);
        public static Term operator +(Term a, int b) => new AddTerm(a, new ConstantTerm(b));
        public static Term operator +(int a, Term b) => new AddTerm(new ConstantTerm(a), b);
        public static Term operator -(Term a, int b) => new SubtractTerm(a, new ConstantTerm(b));
        public static Term operator -(int a, Term b) => new SubtractTerm(new ConstantTerm(a), b);

        // double overloads - convert double to ConstantTerm
        public static Term operator *(Term a, double b) => new ProductTerm(a, new ConstantTerm(b));
        /// <summary>
        /// A double operand uses ConstantTerm(double), which stores the invariant-culture text of
        /// the value, so 0.25 renders exactly as "0.25".
        /// </summary>
        public static Term operator *(double a, Term b) => new ProductTerm(new ConstantTerm(a), b);
        public static Term operator /(Term a, double b) => new FractionTerm(a, new ConstantTerm(b));
        public static Term operator /(double a, Term b) => new FractionTerm(new ConstantTerm(a), b);

        // Comparison operators - return InequalityBuilder for inequality relations
        public static InequalityBuilder operator >=(Term left, Term right) =>
            new InequalityBuilder(left, right, InequalityType.GreaterThanOrEqual);

        /// <summary>
        /// Comparisons return an InequalityBuilder holding both sides and the relation, not a bool;
        /// C# requires these operators in &lt;, &gt; and &lt;=, &gt;= pairs.
        /// </summary>
        public static InequalityBuilder operator <=(Term left, Term right) =>
            new InequalityBuilder(left, right, InequalityType.LessThanOrEqual);

        public static InequalityBuilder operator >(Term left, Term right) =>
            new InequalityBuilder(left, right, InequalityType.GreaterThan);

        public static InequalityBuilder operator <(Term left, Term right) =>
            new InequalityBuilder(left, right, InequalityType.LessThan);

        // Prevent reference comparison issues
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        /// <summary>
        /// Hashing by object identity matches the reference-only Equals, so two structurally
        /// identical trees count as different keys.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode();

        // Fluent extension methods
        public Term Plus(Term other) => new AddTerm(this, other);
        public Term Minus(Term other) => new SubtractTerm(this, other);
        /// <summary>
        /// The receiver becomes one factor in front of the others. ProductTerm hides this with a
        /// flattening Times, but only when the variable's static type is ProductTerm; through a
        /// Term-typed variable this version runs and the product nests.
        /// </summary>
        public ProductTerm Times(params Term[] others) => new ProductTerm([this, .. others]);
        public FractionTerm Over(Term denominator) => new FractionTerm(this, denominator);
        /// <summary>
        /// Renders as DocumentLaTeXDivide, while Over renders as DocumentLaTeXfraction; the numeric
        /// result is the same.
        /// </summary>
        public DivideTerm Div(Term denominator) => new DivideTerm(this, denominator);

        // Fluent extension methods for functions
        public AbsTerm Abs() => new AbsTerm(this);
        /// <summary>
        /// The power raises the evaluated sine and is also passed to rendering, so Sin(2) means
        /// sin²(x), not sin(2x).
        /// </summary>
        public SinTerm Sin(int power = 1) => new SinTerm(this, power);
        public CosTerm Cos(int power = 1) => new CosTerm(this, power);
        public CotTerm Cot() => new CotTerm(this);
        public TanTerm Tan() => new TanTerm(this);
        public SqrtTerm Sqrt() => new SqrtTerm(this);
        public BracketTerm Bracket() => new BracketTerm(this);
        public ParenTerm Paren() => new ParenTerm(this);
        public PowerTerm Pow(Term exponent) => new PowerTerm(this, exponent);
        public PowerTerm Pow(int exponent) => new PowerTerm(this, new ConstantTerm(exponent));
        /// <summary>
        /// A double exponent becomes a string-display constant, while Pow(int) makes a numeric
        /// constant with 0 decimals.
        /// </summary>
        public PowerTerm Pow(double exponent) => new PowerTerm(this, new ConstantTerm(exponent));
        /// <summary>
        /// The exponent stays as two ints so it can be typeset as a fraction; FractionPowerTerm
        /// converts it to a double only when evaluating.
        /// </summary>
        public FractionPowerTerm PowFrac(int numerator, int denominator) => new FractionPowerTerm(this, numerator, denominator);
    }

    /// <summary>
    /// A leaf for a value that has already been computed, carried together with its symbol and unit
    /// name for rendering.
    /// </summary>
    public class DirectValueTerm : Term
    {
        private readonly double _value;
        private readonly string _symbol;
        private readonly string _unit;
        private readonly int? _decimalPlaces;
        private readonly string _format;

        public DirectValueTerm(double value, string symbol, string unit, int? decimalPlaces = null, string format = null)
        {
            _value = value;
            _symbol = symbol;
            _unit = unit;
            _decimalPlaces = decimalPlaces;
            _format = format;
        }

        public double NumericValue => _value;
        public string Symbol => _symbol;
        public string UnitName => _unit;

        public override double Evaluate() => _value;

        public override IDocumentValue ToDocumentValue(IUnits units)
        {
            // The unit is resolved by its name through IUnits each time the term is rendered.
            var doc = new DocumentDoubleValue(units.GetUnit(_unit), _symbol, _value);

            // The format string wins over decimal places; when neither is given, the
            // DocumentDoubleValue keeps its own default formatting.
            if (_format != null)
            {
                return doc.WithFormat(_format);
            }
            else if (_decimalPlaces.HasValue)
            {
                return doc.WithAuto(_decimalPlaces);
            }
            else
            {
                return doc;
            }
        }
    }

    // ==================== Constants ====================

    public class ConstantTerm : Term
    {
        private readonly double _numericValue;
        private readonly string _displayValue;
        private readonly int _decimals;
        private readonly bool _isStringConstant;

        // String constant (explicit display)
        public ConstantTerm(double value)
        {
            _numericValue = value;
            // Invariant culture keeps '.' as the separator whatever the thread culture is, so 1.5
            // always displays as "1.5".
            _displayValue = value.ToString(CultureInfo.InvariantCulture);
            _decimals = 0;
            _isStringConstant = true;
        }

        // Numeric constant with automatic formatting
        public ConstantTerm(int value, int decimals = 0)
        {
            _numericValue = value;
            // A null display sends rendering down the numeric DocumentConstantValue path,
            // formatted with _decimals.
            _displayValue = null;
            _decimals = decimals;
            _isStringConstant = false;
        }

        /// <summary>
        /// Chosen for calls like C(9.81, 2): the value renders numerically with two decimals rather
        /// than as its raw text.
        /// </summary>
        public ConstantTerm(double value, int decimals)
        {
            _numericValue = value;
            _displayValue = null;
            _decimals = decimals;
            _isStringConstant = false;
        }

        // Explicit string with numeric value
        public ConstantTerm(string display, double numeric)
        {
            // _decimals keeps its default of 0; if the display is null, rendering falls back to
            // the numeric path.
            _displayValue = display;
            _numericValue = numeric;
            _isStringConstant = true;
        }

        public override double Evaluate() => _numericValue;

        public override IDocumentValue ToDocumentValue(IUnits units)
        {
            // Both conditions are needed: a string constructor given a null display still renders
            // numerically, using _numericValue with 0 decimals.
            if (_isStringConstant && _displayValue != null)
            {
                // For string constants, use DocumentKConstantValue to preserve the exact display string
                return new DocumentKConstantValue(units.DocumentCultureInfo, _displayValue);
            }

            // For numeric constants, use DocumentConstantValue
            return new DocumentConstantValue(units.DocumentCultureInfo, _numericValue, _decimals);
        }
    }

    // ==================== KConstants ====================

    public class KConstantTerm : Term
    {
        /// <summary>
        /// Mirrors ConstantTerm, except that both render paths produce a DocumentKConstantValue.
        /// </summary>
        private readonly double _numericValue;
        private readonly string _displayValue;
        private readonly int _decimals;
        private readonly bool _isStringConstant;

        // String constant (explicit display)
        public KConstantTerm(double value)
        {
            _numericValue = value;
            _displayValue = value.ToString(CultureInfo.InvariantCulture);
            _decimals = 0;
            _isStringConstant = true;
        }

        // Numeric constant with automatic formatting
        public KConstantTerm(int value, int decimals = 0)
        {
            _numericValue = value;
            _displayValue = null;
            _decimals = decimals;
            _isStringConstant = false;
        }

        // Explicit string with numeric value
        public KConstantTerm(string display, double numeric)
        {
            _displayValue = display;
            _numericValue = numeric;
            _isStringConstant = true;
        }

        public override double Evaluate() => _numericValue;

        public override IDocumentValue ToDocumentValue(IUnits units)
        {
            // The exact text is used when present; otherwise the number is passed with _decimals,
            // still as a DocumentKConstantValue.
            if (_isStringConstant && _displayValue != null)
            {
                // For string constants, use DocumentKConstantValue to preserve the exact display string
                return new DocumentKConstantValue(units.DocumentCultureInfo, _displayValue);
            }

            // For numeric constants, use DocumentKConstantValue with decimals
            return new DocumentKConstantValue(units.DocumentCultureInfo, _numericValue, _decimals);
        }
    }

    // ==================== Binary operators ====================

    public class AddTerm : Term
    {
        private readonly Term _left;
        private readonly Term _right;

        public AddTerm(Term left, Term right)
        {
            _left = left;
            _right = right;
        }

        /// <summary>
        /// The left operand is evaluated before the right, and the result is an ordinary double
        /// sum.
        /// </summary>
        public override double Evaluate() => _left.Evaluate() + _right.Evaluate();

        public override IDocumentValue ToDocumentValue(IUnits units)
            => new DocumentLaTeXPlus(_left.ToDocumentValue(units), _right.ToDocumentValue(units));
    }

    public class SubtractTerm : Term
    {
        private readonly Term _left;
        private readonly Term _right;

        public SubtractTerm(Term left, Term right)
        {
            _left = left;
            _right = right;
        }

        public override double Evaluate() => _left.Evaluate() - _right.Evaluate();

        public override IDocumentValue ToDocumentValue(IUnits units)
            => new DocumentLaTeXMinus(_left.ToDocumentValue(units), _right.ToDocumentValue(units));
    }

    public class ProductTerm : Term
    {
        /// <summary>
        /// Holds the params array passed in, in order; rendering keeps that order.
        /// </summary>
        private readonly Term[] _factors;

        public ProductTerm(params Term[] factors)
        {
            _factors = factors;
        }

        /// <summary>
        /// The seed of 1.0 makes an empty product evaluate to 1.0; factors 2, 3 and 4 fold as
        /// 1·2=2, 2·3=6, 6·4=24.
        /// </summary>
        public override double Evaluate() => _factors.Aggregate(1.0, (acc, t) => acc * t.Evaluate());

        public override IDocumentValue ToDocumentValue(IUnits units)
        {
            var docs = _factors.Select(f => f.ToDocumentValue(units)).ToArray();
            // A single factor is returned bare without a times node, so a one-element product
            // renders as just that factor.
            return docs.Length == 1 ? docs[0] : new DocumentLaTeXTimes(docs);
        }

        // Allow chaining products
        public new ProductTerm Times(params Term[] others) => new([.. _factors, .. others]);
    }

    public class ExplicitProductTerm : Term
    {
        private readonly Term _a;
        private readonly Term _b;

        public ExplicitProductTerm(Term a, Term b)
        {
            _a = a;
            _b = b;
        }

        public override double Evaluate() => _a.Evaluate() * _b.Evaluate();

        /// <summary>
        /// Unlike ProductTerm, the multiplication sign is always shown between the two factors.
        /// </summary>
        public override IDocumentValue ToDocumentValue(IUnits units)
            => DocumentLaTeXTimes.WithExplicitSymbol(_a.ToDocumentValue(units), _b.ToDocumentValue(units));
    }

    public class DivideTerm : Term
    {
        private readonly Term _numerator;
        private readonly Term _denominator;

        public DivideTerm(Term numerator, Term denominator)
        {
            _numerator = numerator;
            _denominator = denominator;
        }

        /// <summary>
        /// IEEE double division: a zero denominator gives ±Infinity, or NaN for 0/0, rather than an
        /// exception.
        /// </summary>
        public override double Evaluate() => _numerator.Evaluate() / _denominator.Evaluate();

        public override IDocumentValue ToDocumentValue(IUnits units)
            => new DocumentLaTeXDivide(_numerator.ToDocumentValue(units), _denominator.ToDocumentValue(units));
    }

    public class FractionTerm : Term
    {
        private readonly Term _numerator;
        private readonly Term _denominator;

        public FractionTerm(Term numerator, Term denominator)
        {
            _numerator = numerator;
            _denominator = denominator;
        }

        public override double Evaluate() => _numerator.Evaluate() / _denominator.Evaluate();

        public override IDocumentValue ToDocumentValue(IUnits units)
            => new DocumentLaTeXfraction(_numerator.ToDocumentValue(units), _denominator.ToDocumentValue(units));
    }

    // ==================== Unary functions ====================

    public class AbsTerm : Term
    {
        private readonly Term _inner;

        public AbsTerm(Term inner) => _inner = inner;

        public override double Evaluate() => Math.Abs(_inner.Evaluate());
        /// <summary>
        /// The numeric value is the magnitude, and rendering delegates the bars to UnaryOp.Abs.
        /// </summary>
        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Abs(_inner.ToDocumentValue(units));
    }

    public class SinTerm : Term
    {
        private readonly Term _inner;
        private readonly int _power;

        public SinTerm(Term inner, int power = 1)
        {
            _inner = inner;
            _power = power;
        }

        public override double Evaluate()
        {
            // The inner value is taken as degrees: 30 becomes π/6 radians, whose sine is 0.5.
            var result = Math.Sin(_inner.Evaluate() * Math.PI / 180);
            // Power 2 turns 0.5 into 0.25, power 1 leaves it unchanged, and power −1 gives the
            // reciprocal 2.
            return Math.Pow(result, _power);
        }

        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Sin(_inner.ToDocumentValue(units), _power);
    }

    public class CosTerm : Term
    {
        private readonly Term _inner;
        private readonly int _power;

        public CosTerm(Term inner, int power = 1)
        {
            _inner = inner;
            _power = power;
        }

        public override double Evaluate()
        {
            // Degrees are converted to radians first, so 60 gives cos = 0.5.
            var result = Math.Cos(_inner.Evaluate() * Math.PI / 180);
            return Math.Pow(result, _power);
        }

        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Cos(_inner.ToDocumentValue(units), _power);
    }

    public class CotTerm : Term
    {
        private readonly Term _inner;

        public CotTerm(Term inner) => _inner = inner;

        public override double Evaluate()
        {
            var radians = _inner.Evaluate() * Math.PI / 180;
            // At 0° Math.Tan returns 0, so the result is +Infinity; at 90° tan is huge but finite,
            // so cot comes out near 6e-17 rather than exactly 0.
            return 1.0 / Math.Tan(radians);
        }

        /// <summary>
        /// Cotangent has no power option, so rendering always receives 1.
        /// </summary>
        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Cot(_inner.ToDocumentValue(units), 1);
    }

    public class TanTerm : Term
    {
        private readonly Term _inner;

        public TanTerm(Term inner) => _inner = inner;

        /// <summary>
        /// Degrees in, as with Sin and Cos; 45 evaluates to about 1.
        /// </summary>
        public override double Evaluate() => Math.Tan(_inner.Evaluate() * Math.PI / 180);
        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Tan(_inner.ToDocumentValue(units), 1);
    }

    public class ArctgTerm : Term
    {
        private readonly Term _inner;

        public ArctgTerm(Term inner) => _inner = inner;

        /// <summary>
        /// Math.Atan takes a plain number and returns radians, not degrees, so arctg(1) evaluates
        /// to about 0.7854 rather than 45.
        /// </summary>
        public override double Evaluate() => Math.Atan(_inner.Evaluate());
        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Arctg(_inner.ToDocumentValue(units));
    }

    public class SqrtTerm : Term
    {
        private readonly Term _inner;

        public SqrtTerm(Term inner) => _inner = inner;

        /// <summary>
        /// A negative inner value yields NaN from Math.Sqrt.
        /// </summary>
        public override double Evaluate() => Math.Sqrt(_inner.Evaluate());
        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Sqrt(_inner.ToDocumentValue(units));
    }

    public class BracketTerm : Term
    {
        private readonly Term _inner;

        public BracketTerm(Term inner) => _inner = inner;

        /// <summary>
        /// Only the rendering adds brackets; the value passes through unchanged.
        /// </summary>
        public override double Evaluate() => _inner.Evaluate();
        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Brackets(_inner.ToDocumentValue(units));
    }

    public class ParenTerm : Term
    {
        private readonly Term _inner;

        public ParenTerm(Term inner) => _inner = inner;

        public override double Evaluate() => _inner.Evaluate();
        public override IDocumentValue ToDocumentValue(IUnits units) => UnaryOp.Paren(_inner.ToDocumentValue(units));
    }

    // ==================== Ternary/N-ary functions ====================

    public class MaxTerm : Term
    {
        private readonly Term[] _terms;

        public MaxTerm(params Term[] terms)
        {
            if (terms.Length < 2 || terms.Length > 3)
                throw new ArgumentException("Max requires 2 or 3 arguments");
            _terms = terms;
        }

        /// <summary>
        /// Each term is evaluated once and the largest double is kept.
        /// </summary>
        public override double Evaluate() => _terms.Max(t => t.Evaluate());

        public override IDocumentValue ToDocumentValue(IUnits units)
        {
            var docs = _terms.Select(t => t.ToDocumentValue(units)).ToArray();
            return docs.Length == 2
                ? new DocumentLaTeXMax(docs[0], docs[1])
                : new DocumentLaTeXMax(docs[0], docs[1], docs[2]);
        }
    }

    public class MinTerm : Term
    {
        private readonly Term[] _terms;

        public MinTerm(params Term[] terms)
        {
            if (terms.Length < 2 || terms.Length > 3)
                throw new ArgumentException("Min requires 2 or 3 arguments");
            _terms = terms;
        }

        /// <summary>
        /// Each term is evaluated once and the smallest double is kept.
        /// </summary>
        public override double Evaluate() => _terms.Min(t => t.Evaluate());

        public override IDocumentValue ToDocumentValue(IUnits units)
        {
            var docs = _terms.Select(t => t.ToDocumentValue(units)).ToArray();
            return docs.Length == 2
                ? new DocumentLaTeXMin(docs[0], docs[1])
                : new DocumentLaTeXMin(docs[0], docs[1], docs[2]);
        }
    }

    public class PowerTerm : Term
    {
        private readonly Term _base;
        private readonly Term _exponent;

        public PowerTerm(Term @base, Term exponent)
        {
            _base = @base;
            _exponent = exponent;
        }

        /// <summary>
        /// Math.Pow gives NaN for a negative base with a non-integer exponent, for example
        /// (−8)^(1/3).
        /// </summary>
        public override double Evaluate() => Math.Pow(_base.Evaluate(), _exponent.Evaluate());

        public override IDocumentValue ToDocumentValue(IUnits units)
            => PowerOp.ValuePower(_base.ToDocumentValue(units), _exponent.ToDocumentValue(units));
    }

    public class FractionPowerTerm : Term
    {
        private readonly Term _base;
        private readonly int _numerator;
        private readonly int _denominator;

        public FractionPowerTerm(Term @base, int numerator, int denominator)
        {
            _base = @base;
            _numerator = numerator;
            _denominator = denominator;
        }

        /// <summary>
        /// The cast forces floating division: 1/2 gives 0.5 instead of integer 0, and base 8 with
        /// 1/3 gives about 2.
        /// </summary>
        public override double Evaluate() => Math.Pow(_base.Evaluate(), (double)_numerator / _denominator);

        public override IDocumentValue ToDocumentValue(IUnits units)
            => PowerOp.FracPower(_base.ToDocumentValue(units), _numerator, _denominator);
    }

    public class ExpTerm : Term
    {
        private readonly Term _base;
        private readonly Term _power;

        public ExpTerm(Term @base, Term power)
        {
            _base = @base;
            _power = power;
        }

        /// <summary>
        /// Numerically identical to PowerTerm; only the rendering through PowerOp.Exp differs.
        /// </summary>
        public override double Evaluate() => Math.Pow(_base.Evaluate(), _power.Evaluate());

        public override IDocumentValue ToDocumentValue(IUnits units)
            => PowerOp.Exp(_base.ToDocumentValue(units), _power.ToDocumentValue(units));
    }

    public class ExpMinusTerm : Term
    {
        private readonly Term _power;

        public ExpMinusTerm(Term power)
        {
            _power = power;
        }

        /// <summary>
        /// Negates the evaluated power: an input of 1 gives e^(−1) ≈ 0.3679.
        /// </summary>
        public override double Evaluate() => Math.Exp(-_power.Evaluate());

        public override IDocumentValue ToDocumentValue(IUnits units)
            => PowerOp.ExpMinus(_power.ToDocumentValue(units));
    }

    public class SumTerm : Term
    {
        private readonly Term _template;

        public SumTerm(Term template)
        {
            _template = template;
        }

        /// <summary>
        /// The template is evaluated once as is, with no iteration; only the rendering shows
        /// summation notation.
        /// </summary>
        public override double Evaluate() => _template.Evaluate();

        public override IDocumentValue ToDocumentValue(IUnits units)
            => new DocumentLaTeXSuma(_template.ToDocumentValue(units));
    }
}
