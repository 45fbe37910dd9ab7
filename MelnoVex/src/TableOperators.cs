/*
 * Operators that wrap other document values and expose three views: LaTeX text of the operands'
 * values (Value), LaTeX text of their symbols (Symbol), and a computed number (ConvertedValue).
 * Each operator builds its text from its operands' text and computes its number by casting each
 * operand to IEvaluable, so operators nest into expression trees that are evaluated again on every
 * read. An operand that is not IEvaluable causes an InvalidCastException only when ConvertedValue
 * is read. PowerOp is the exception to the lazy text, since it copies its operands' text once when
 * it is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelnoVex
{
    /// <summary>
    /// Abstract base class for document operators, which are special kind of document values, containing other document values and allowing to apply 
    /// operations on presented strings and symbols of other document values.
    /// </summary>
    public abstract class DocumentOperator
    {
        /// <summary>
        /// Value of expression
        /// </summary>
        protected IDocumentValue value;
    }

    /// <summary>
    /// The document operator for unary (single operand) operations. 
    /// </summary>
    public class UnaryOp : DocumentOperator, IDocumentValue, IEvaluable
    {
        private readonly IDocumentValue _operand;
        private readonly string _prefix;
        private readonly string _suffix;
        /// <summary>
        /// Receives the operand itself, not its number, so each factory decides how to read the
        /// operand when ConvertedValue is read.
        /// </summary>
        private readonly Func<IDocumentValue, double> _eval;

        private UnaryOp(IDocumentValue operand, string prefix, string suffix, Func<IDocumentValue, double> eval)
        {
            _operand = operand;
            _prefix = prefix;
            _suffix = suffix;
            _eval = eval;
        }

        /// <summary>
        /// The value and symbol texts use the same prefix and suffix, so the two views stay the
        /// same shape.
        /// </summary>
        public string Value => _prefix + _operand.Value + _suffix;
        public string Symbol => _prefix + _operand.Symbol + _suffix;
        public double ConvertedValue => _eval(_operand);

        public static UnaryOp Abs(IDocumentValue v) =>
            new UnaryOp(v, " \\lvert ", " \\rvert ", o => Math.Abs(((IEvaluable)o).ConvertedValue));
        public static UnaryOp Sqrt(IDocumentValue v) =>
            new UnaryOp(v, "\\sqrt{", "}", o => Math.Pow(((IEvaluable)o).ConvertedValue, 0.5));
        public static UnaryOp Brackets(IDocumentValue v) =>
            new UnaryOp(v, " \\left[ ", " \\right] ", o => ((IEvaluable)o).ConvertedValue);
        public static UnaryOp Paren(IDocumentValue v) =>
            new UnaryOp(v, " \\left( ", " \\right) ", o => ((IEvaluable)o).ConvertedValue);
        public static UnaryOp Arctg(IDocumentValue v) =>
            new UnaryOp(v, "arctg \\left( ", " \\right) ", o => Math.Atan(((IEvaluable)o).ConvertedValue));
        public static UnaryOp Sin(IDocumentValue v, int power = 1)
        {
            // A power above 1 is written as a superscript on the function name, so Sin(x, 2) gives
            // "{sin}^2 \left( ". The number multiplies sin(x) power times, so 2 gives
            // sin(x)·sin(x).
            string prefix = power <= 1 ? "sin \\left( " : "{sin}^" + power + " \\left( ";
            return new UnaryOp(v, prefix, " \\right) ",
                o => { double sin = ((IEvaluable)o).ConvertedValue; double r = 1; for (int i = 0; i < power; i++) r *= Math.Sin(sin); return r; });
        }
        public static UnaryOp Cos(IDocumentValue v, int power = 1)
        {
            string prefix = power <= 1 ? "cos \\left( " : "{cos}^" + power + " \\left( ";
            return new UnaryOp(v, prefix, " \\right) ",
                o => { double cos = ((IEvaluable)o).ConvertedValue; double r = 1; for (int i = 0; i < power; i++) r *= Math.Cos(cos); return r; });
        }
        public static UnaryOp Tan(IDocumentValue v, int power = 1)
        {
            string prefix = power <= 1 ? "tan \\left( " : "{tan}^" + power + " \\left( ";
            return new UnaryOp(v, prefix, " \\right) ",
                o => { double tan = ((IEvaluable)o).ConvertedValue; double r = 1; for (int i = 0; i < power; i++) r *= Math.Tan(tan); return r; });
        }
        public static UnaryOp Cot(IDocumentValue v, int power = 1)
        {
            string prefix = power <= 1 ? "cot \\left( " : "{cot}^" + power + " \\left( ";
            return new UnaryOp(v, prefix, " \\right) ",
                o => { double cot = ((IEvaluable)o).ConvertedValue; double r = 1; for (int i = 0; i < power; i++) r *= 1.0 / Math.Tan(cot); return r; });
        }
    }


    /// <summary>
    /// The document operator for addition operation.
    /// </summary>
    public class DocumentLaTeXPlus : DocumentOperator, IDocumentValue, IEvaluable
    {
        private readonly IDocumentValue[] _operands;

        public DocumentLaTeXPlus(IDocumentValue first, IDocumentValue second)
        {
            _operands = new[] { first, second };
        }

        public DocumentLaTeXPlus(IDocumentValue first, IDocumentValue second, IDocumentValue third)
        {
            _operands = new[] { first, second, third };
        }

        public string Value
        {
            get
            {
                var result = _operands[0].Value;
                for (int i = 1; i < _operands.Length; i++)
                {
                    // A negative DocumentDoubleValue is appended without a "+": if its Value reads
                    // "-3" after "5", the text becomes "5-3" and not "5+-3". Other negative
                    // operands still get "+".
                    if (((IEvaluable)_operands[i]).ConvertedValue < 0 && _operands[i] is DocumentDoubleValue)
                        result += _operands[i].Value;
                    else
                        result = result + "+" + _operands[i].Value;
                }
                return result;
            }
        }

        /// <summary>
        /// Symbols are always joined with "+", whatever the operands' signs.
        /// </summary>
        public string Symbol => string.Join("+", _operands.Select(o => o.Symbol));

        public double ConvertedValue => _operands.Sum(o => ((IEvaluable)o).ConvertedValue);
    }


    /// <summary>
    /// The document operator for subtraction operation.
    /// </summary>
    public class DocumentLaTeXMinus : DocumentOperator, IDocumentValue, IEvaluable
    {
        private readonly IDocumentValue[] _operands;

        public DocumentLaTeXMinus(IDocumentValue first, IDocumentValue second)
        {
            _operands = new[] { first, second };
        }
        public DocumentLaTeXMinus(IDocumentValue first, IDocumentValue second, IDocumentValue third)
        {
            _operands = new[] { first, second, third };
        }

        public string Value
        {
            get
            {
                var result = _operands[0].Value;
                for (int i = 1; i < _operands.Length; i++)
                    result = result + "-" + _operands[i].Value;
                return result;
            }
        }

        public string Symbol => string.Join("-", _operands.Select(o => o.Symbol));

        public double ConvertedValue
        {
            get
            {
                var result = ((IEvaluable)_operands[0]).ConvertedValue;
                for (int i = 1; i < _operands.Length; i++)
                    result -= ((IEvaluable)_operands[i]).ConvertedValue;
                return result;
            }
        }
    }


    /// <summary>
    /// The document operator for multiplication operation.
    /// </summary>
    public class DocumentLaTeXTimes : DocumentOperator, IDocumentValue, IEvaluable
    {
        private readonly IDocumentValue[] _factors;
        /// <summary>
        /// Changes only the Symbol text; Value always joins with " \times ".
        /// </summary>
        private readonly bool _explicitSymbol;

        public DocumentLaTeXTimes(params IDocumentValue[] factors) : this(false, factors) { }

        private DocumentLaTeXTimes(bool explicitSymbol, IDocumentValue[] factors)
        {
            _factors = factors;
            _explicitSymbol = explicitSymbol;
        }

        /// <summary>
        /// Use explicit <c>\times</c> symbol (e.g. rate: $0.2 \times 30$).
        /// </summary>
        public static DocumentLaTeXTimes WithExplicitSymbol(IDocumentValue first, IDocumentValue second) =>
            new DocumentLaTeXTimes(true, new[] { first, second });

        public virtual string Value
        {
            get => string.Join(" \\times ", _factors.Select(f => FormatFactor(f)));
        }

        /// <summary>
        /// By default symbols are placed side by side with a space, as "a b"; the explicit form
        /// writes "a \times b".
        /// </summary>
        public virtual string Symbol => string.Join(_explicitSymbol ? " \\times " : " ", _factors.Select(f => f.Symbol));

        private static string FormatFactor(IDocumentValue value)
        {
            // A factor is wrapped in parentheses only if it is a negative double, constant or
            // K-constant value that Precision does not treat as zero: 2 and -3 give "2 \times
            // \left( -3 \right) ". Other operator factors are never wrapped.
            if (((IEvaluable)value).ConvertedValue < 0 &&
                (value is DocumentDoubleValue || value is DocumentKConstantValue || value is DocumentConstantValue) &&
                !Precision.IsZero(((IEvaluable)value).ConvertedValue))
            {
                return " \\left( " + value.Value + " \\right) ";
            }
            return value.Value;
        }

        /// <summary>
        /// The product starts from 1.0, so an empty factor list evaluates to 1.
        /// </summary>
        public double ConvertedValue => _factors.Aggregate(1.0, (acc, f) => acc * ((IEvaluable)f).ConvertedValue);
    }


    /// <summary>
    /// The document operator for inline division, "a/b".
    /// </summary>
    public class DocumentLaTeXDivide : DocumentOperator, IDocumentValue, IEvaluable
    {
        private readonly IDocumentValue _numerator;
        private readonly IDocumentValue _denominator;

        public DocumentLaTeXDivide(IDocumentValue numerator, IDocumentValue denominator)
        {
            _numerator = numerator;
            _denominator = denominator;
        }

        public string Value => _numerator.Value + "/" + _denominator.Value;
        public string Symbol => _numerator.Symbol + "/" + _denominator.Symbol;
        /// <summary>
        /// This is double division, so a zero denominator yields infinity or NaN rather than an
        /// exception.
        /// </summary>
        public double ConvertedValue => ((IEvaluable)_numerator).ConvertedValue / ((IEvaluable)_denominator).ConvertedValue;
    }


    /// <summary>
    /// The document operator for a stacked fraction, "\frac{a}{b}".
    /// </summary>
    public class DocumentLaTeXfraction : DocumentOperator, IDocumentValue, IEvaluable
    {
        private readonly IDocumentValue _numerator;
        private readonly IDocumentValue _denominator;

        public DocumentLaTeXfraction(IDocumentValue numerator, IDocumentValue denominator)
        {
            _numerator = numerator;
            _denominator = denominator;
        }

        public string Value => "\\frac{" + _numerator.Value + "}{" + _denominator.Value + "}";
        public string Symbol => "\\frac{" + _numerator.Symbol + "}{" + _denominator.Symbol + "}";
        public double ConvertedValue => ((IEvaluable)_numerator).ConvertedValue / ((IEvaluable)_denominator).ConvertedValue;
    }


    /// <summary>
    /// The document operator for a named function of its operands, such as max or min, written
    /// like the unary functions: "max \left( a; b \right) ".
    /// </summary>
    public abstract class DocumentLaTeXFunction : DocumentOperator, IDocumentValue, IEvaluable
    {
        private readonly string _name;
        private readonly Func<IEnumerable<double>, double> _eval;
        private readonly IDocumentValue[] _operands;

        protected DocumentLaTeXFunction(string name, Func<IEnumerable<double>, double> eval, IDocumentValue[] operands)
        {
            _name = name;
            _eval = eval;
            _operands = operands;
        }

        /// <summary>
        /// Operands are separated by "; " inside the function's parentheses, in both views.
        /// </summary>
        public string Value => _name + " \\left( " + string.Join("; ", _operands.Select(o => o.Value)) + " \\right) ";
        public string Symbol => _name + " \\left( " + string.Join("; ", _operands.Select(o => o.Symbol)) + " \\right) ";
        /// <summary>
        /// Operand numbers are computed lazily and handed to the function, which reduces them to
        /// one number.
        /// </summary>
        public double ConvertedValue => _eval(_operands.Select(o => ((IEvaluable)o).ConvertedValue));
    }

    public class DocumentLaTeXMax : DocumentLaTeXFunction
    {
        /// <summary>
        /// With no operands, Enumerable.Max throws InvalidOperationException when ConvertedValue is
        /// read.
        /// </summary>
        public DocumentLaTeXMax(params IDocumentValue[] operands) : base("max", Enumerable.Max, operands) { }
    }

    public class DocumentLaTeXMin : DocumentLaTeXFunction
    {
        public DocumentLaTeXMin(params IDocumentValue[] operands) : base("min", Enumerable.Min, operands) { }
    }


    /// <summary>
    /// The document operator for a summation sign in front of its term; the value is the term's.
    /// </summary>
    public class DocumentLaTeXSuma : DocumentOperator, IDocumentValue, IEvaluable
    {
        private readonly IDocumentValue _term;

        public DocumentLaTeXSuma(IDocumentValue term)
        {
            _term = term;
        }

        public string Value => "\\sum " + _term.Value;
        public string Symbol => "\\sum " + _term.Symbol;
        /// <summary>
        /// Only the sign is added to the text; the number is the term's own value, with nothing
        /// summed.
        /// </summary>
        public double ConvertedValue => ((IEvaluable)_term).ConvertedValue;
    }


    /// <summary>
    /// The document operator for powers, "{base}^{exponent}".
    /// </summary>
    public class PowerOp : DocumentOperator, IDocumentValue, IEvaluable
    {
        /// <summary>
        /// Text fields are copied when the operator is built, while _eval reads the operands'
        /// numbers on each access.
        /// </summary>
        private readonly string _baseValue;
        private readonly string _baseSymbol;
        private readonly string _exponentValue;
        private readonly string _exponentSymbol;
        private readonly Func<double> _eval;

        private PowerOp(string baseValue, string baseSymbol, string exponentValue, string exponentSymbol, Func<double> eval)
        {
            _baseValue = baseValue;
            _baseSymbol = baseSymbol;
            _exponentValue = exponentValue;
            _exponentSymbol = exponentSymbol;
            _eval = eval;
        }

        public string Value => "{" + _baseValue + "}^{" + _exponentValue + "}";
        public string Symbol => "{" + _baseSymbol + "}^{" + _exponentSymbol + "}";
        public double ConvertedValue => _eval();

        public static PowerOp ValuePower(IDocumentValue @base, IDocumentValue exponent) =>
            new PowerOp(@base.Value, @base.Symbol, exponent.Value, exponent.Symbol,
                () => Math.Pow(((IEvaluable)@base).ConvertedValue, ((IEvaluable)exponent).ConvertedValue));

        /// <summary>
        /// The exponent is the stacked fraction numerator/denominator: 8 to 1/3 gives 2.
        /// </summary>
        public static PowerOp FracPower(IDocumentValue @base, int numerator, int denominator)
        {
            // The same fraction text serves as both the value exponent and the symbol exponent.
            var exponent = "\\frac{" + numerator + "}{" + denominator + "}";
            return new PowerOp(@base.Value, @base.Symbol, exponent, exponent,
                () => Math.Pow(((IEvaluable)@base).ConvertedValue, (double)numerator / denominator));
        }

        public static PowerOp Exp(IDocumentValue @base, IDocumentValue power) => ValuePower(@base, power);

        /// <summary>
        /// e raised to the negated power: "{e}^{-x}".
        /// </summary>
        public static PowerOp ExpMinus(IDocumentValue power) =>
            new PowerOp("e", "e", "-" + power.Value, "-" + power.Symbol, () => Math.Exp(-((IEvaluable)power).ConvertedValue));
    }
}
