using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace MelnoVex
{
    /// <summary>
    /// Base of the document values that stand for a number: Value and Symbol are LaTeX, and
    /// UnitAbbreviation is the unit text written after the value.
    /// </summary>
    public abstract class DocumentValue : IDocumentValue, IEvaluable
    {
        private static readonly Regex GreekLetter = new Regex(@"\\(alpha|beta|gamma|delta|epsilon|zeta|eta|theta|iota|kappa|lambda|mu|nu|xi|omicron|pi|rho|sigma|tau|upsilon|phi|chi|psi|omega|Gamma|Delta|Theta|Lambda|Xi|Pi|Sigma|Upsilon|Phi|Psi|Omega)(?![A-Za-z])");
        private static readonly Regex TextCommand = new Regex(@"\\(?:text|mathrm)\{([^{}]*)\}");
        private static readonly Regex Script = new Regex(@"([_^])(?:\{([^{}]*)\}|(&[A-Za-z]+;|[A-Za-z0-9]))");

        public abstract string Value { get; }

        public abstract string Symbol { get; }

        public abstract double ConvertedValue { get; }

        public abstract string UnitAbbreviation { get; }

        /// <summary>
        /// Converts a LaTeX symbol to HTML: Greek letters become entities, \text and \mathrm keep
        /// their text, and sub- and superscripts become sub and sup tags, so "\sigma_{Rd}" gives
        /// "&amp;sigma;&lt;sub&gt;Rd&lt;/sub&gt;".
        /// </summary>
        public static string ConvertSymbolToHtml(string symbol)
        {
            var html = TextCommand.Replace(GreekLetter.Replace(symbol, "&$1;"), "$1");
            string previous;
            // Inner scripts are replaced first, so nested ones such as x_{a_{1}} take more passes.
            do
            {
                previous = html;
                html = Script.Replace(html, m =>
                {
                    var tag = m.Groups[1].Value == "_" ? "sub" : "sup";
                    return "<" + tag + ">" + m.Groups[2].Value + m.Groups[3].Value + "</" + tag + ">";
                });
            }
            while (html != previous);
            return html;
        }
    }

    /// <summary>
    /// A number with its symbol and unit. The value is given in the basic unit and shown in the
    /// unit's own, through IUnit.FromBasic; a format string wins over decimal places, and those
    /// default to the unit's NumberOfDigits.
    /// </summary>
    public class DocumentDoubleValue : DocumentValue
    {
        private readonly IUnit _unit;
        private readonly string _symbol;
        private readonly double _value;
        private string _format;
        private int? _decimals;

        public DocumentDoubleValue(IUnit unit, string symbol, double value)
        {
            _unit = unit;
            _symbol = symbol;
            _value = value;
        }

        public IUnit Unit => _unit;

        /// <summary>
        /// The value in the unit shown, unrounded.
        /// </summary>
        public double NumberValue => _unit != null ? _unit.FromBasic(_value) : _value;

        public override double ConvertedValue => NumberValue;

        public override string Symbol => _symbol ?? string.Empty;

        public override string Value => NumberValue.ToString(
            _format ?? "F" + (_decimals ?? _unit?.NumberOfDigits ?? 2),
            _unit?.DocumentCultureInfo ?? CultureInfo.InvariantCulture);

        public override string UnitAbbreviation => _unit?.Symbol ?? string.Empty;

        /// <summary>
        /// The unit marker "%{dt-u:text,dt-t:name}%" that DocumentEquationInLine writes too; empty
        /// without a unit.
        /// </summary>
        public string UnitMetadata
        {
            get
            {
                if (_unit == null)
                    return string.Empty;
                var text = Regex.Replace(WebUtility.HtmlDecode(_unit.HtmlSymbol ?? string.Empty), "<[^>]+>", "");
                return $"%{{dt-u:{(text == "%" ? "percent" : text)},dt-t:{_unit.Name}}}%";
            }
        }

        /// <summary>
        /// Returns a copy of the same type that is written with the given .NET format string.
        /// </summary>
        public DocumentDoubleValue WithFormat(string format)
        {
            var copy = (DocumentDoubleValue)MemberwiseClone();
            copy._format = format;
            return copy;
        }

        /// <summary>
        /// Returns a copy of the same type with the given decimal places; null keeps the unit's.
        /// </summary>
        public DocumentDoubleValue WithAuto(int? decimals)
        {
            var copy = (DocumentDoubleValue)MemberwiseClone();
            copy._decimals = decimals;
            return copy;
        }
    }

    /// <summary>
    /// The HTML form of a number, for tables and text: the symbol and unit are HTML, and Attributes
    /// are what a number cell carries.
    /// </summary>
    public class DocumentDoubleValueHtml : DocumentDoubleValue
    {
        public DocumentDoubleValueHtml(IUnit unit, string symbol, double value) : base(unit, symbol, value)
        {
        }

        public string HtmlSymbol => ConvertSymbolToHtml(Symbol);

        public override string UnitAbbreviation => Unit?.HtmlSymbol ?? string.Empty;

        /// <summary>
        /// A new dictionary on each read: the convert class, the unrounded value (G17) and the
        /// unit's symbol and name.
        /// </summary>
        public Dictionary<string, string> Attributes => new Dictionary<string, string>
        {
            [HtmlDocumentAttributes.Class] = HtmlElementStyles.Convert,
            [HtmlDocumentAttributes.DataValue] = NumberValue.ToString("G17", CultureInfo.InvariantCulture),
            [HtmlDocumentAttributes.DataUnitAbbreviation] = Unit?.Symbol ?? string.Empty,
            [HtmlDocumentAttributes.DataUnitType] = Unit?.Name ?? string.Empty
        };
    }

    /// <summary>
    /// A bare number without unit, written with the given decimals in the document culture; its
    /// symbolic form is the number too.
    /// </summary>
    public class DocumentConstantValue : DocumentValue
    {
        private readonly string _display;
        private readonly double _value;

        public DocumentConstantValue(CultureInfo cultureInfo, double value, int decimals)
            : this(value.ToString("F" + decimals, cultureInfo), value)
        {
        }

        protected DocumentConstantValue(string display, double value)
        {
            _display = display;
            _value = value;
        }

        public override string Value => _display;

        public override string Symbol => _display;

        public override double ConvertedValue => _value;

        public override string UnitAbbreviation => string.Empty;
    }

    /// <summary>
    /// A constant shown by its display text, such as "\pi" or "2.5". A display text that is not an
    /// invariant number evaluates to NaN.
    /// </summary>
    public class DocumentKConstantValue : DocumentConstantValue
    {
        public DocumentKConstantValue(CultureInfo cultureInfo, string display)
            : base(display, double.TryParse(display, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : double.NaN)
        {
        }

        public DocumentKConstantValue(CultureInfo cultureInfo, double value, int decimals) : base(cultureInfo, value, decimals)
        {
        }
    }

    /// <summary>
    /// Presents a document value as text in the parts that EPresentedStrings selects.
    /// </summary>
    public static class ValueHelper
    {
        /// <summary>
        /// Symbol and value are joined by " = " and the unit follows after a space, in square
        /// brackets when asked: HtmlSymbolWithUnitInSquareBrackets gives "F [kN]". An empty part
        /// is left out with its separator.
        /// </summary>
        public static string PresentedString(IDocumentValue value, EPresentedStrings presentedStrings)
        {
            var symbol = presentedStrings.HasFlag(EPresentedStrings.HtmlSymbol)
                ? DocumentValue.ConvertSymbolToHtml(value.Symbol ?? string.Empty)
                : value.Symbol;
            return Compose(symbol, value.Value, (value as DocumentValue)?.UnitAbbreviation, presentedStrings);
        }

        internal static string Compose(string symbol, string value, string unit, EPresentedStrings presentedStrings)
        {
            var parts = new List<string>();
            if (presentedStrings.HasFlag(EPresentedStrings.HtmlSymbol) || presentedStrings.HasFlag(EPresentedStrings.Symbol))
                parts.Add(symbol);
            if (presentedStrings.HasFlag(EPresentedStrings.Value))
                parts.Add(value);
            var text = string.Join(" = ", parts.Where(p => !string.IsNullOrEmpty(p)));
            if (presentedStrings.HasFlag(EPresentedStrings.Unit) && !string.IsNullOrEmpty(unit))
                text = (text + " " + (presentedStrings.HasFlag(EPresentedStrings.SquareBrackets) ? "[" + unit + "]" : unit)).TrimStart();
            return text;
        }
    }
}
