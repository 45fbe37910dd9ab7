using System;
using MelnoVex.Model;

namespace MelnoVex;

/// <summary>
/// Represents a calculated value with its identity (Symbol, Unit, Explanation).
/// Converts to a Term so it can be used in equations and other Term-based operations.
/// </summary>
public readonly struct VarValue
{
    /// <summary>
    /// Struct fields are never reassigned after construction; every With* method copies all seven
    /// into a new instance, so a field added here must also be threaded through the private
    /// constructor and each copy.
    /// </summary>
    private readonly double _value;
    private readonly string _symbol;
    private readonly string _unit;
    private readonly int? _decimalPlaces;
    private readonly string? _format;
    private readonly string? _explanation;
    private readonly bool _isTranslated;

    /// <summary>
    /// Creates a VarValue with metadata from variable attributes.
    /// This constructor preserves the original metadata through computations.
    /// </summary>
    public VarValue(double value, string symbol, string unit)
    {
        _value = value;
        _symbol = symbol;
        _unit = unit;
        // No decimal places or format means ApplyFormatting returns the document value untouched,
        // leaving its own default presentation.
        _decimalPlaces = null;
        _format = null;
        _explanation = null;
        _isTranslated = false;
    }

    /// <summary>
    /// Creates a VarValue with metadata including explanation from translation key.
    /// </summary>
    public VarValue(double value, string symbol, string unit, string explanation)
    {
        _value = value;
        _symbol = symbol;
        _unit = unit;
        _decimalPlaces = null;
        _format = null;
        _explanation = explanation;
        _isTranslated = false;
    }

    /// <summary>
    /// Creates a VarValue with metadata and optional formatting.
    /// </summary>
    private VarValue(double value, string symbol, string unit, int? decimalPlaces, string? format = null, string? explanation = null, bool isTranslated = false)
    {
        _value = value;
        _symbol = symbol;
        _unit = unit;
        _decimalPlaces = decimalPlaces;
        _format = format;
        _explanation = explanation;
        _isTranslated = isTranslated;
    }

    /// <summary>
    /// Gets the numeric value.
    /// </summary>
    public double Value => _value;

    /// <summary>
    /// Gets the variable symbol (e.g., "m", "T").
    /// </summary>
    public string Symbol => _symbol;

    /// <summary>
    /// Gets the unit code (e.g., "kg", "m").
    /// </summary>
    public string Unit => _unit;

    /// <summary>
    /// Gets the explanation text if set.
    /// </summary>
    public string? Explanation => _explanation;

    /// <summary>
    /// Indicates whether this VarValue has direct metadata (always true).
    /// </summary>
    public bool HasDirectMetadata => true;

    /// <summary>
    /// Returns a new VarValue with specified decimal places for formatting.
    /// </summary>
    /// <param name="decimals">Number of decimal places (e.g., 2)</param>
    /// <returns>New VarValue with decimal places set</returns>
    public VarValue WithDecimalPlaces(int decimals)
    {
        // The format string is carried over too, and ApplyFormatting prefers it, so
        // WithDecimalPlaces has no visible effect on a value that already has a format.
        return new VarValue(_value, _symbol, _unit, decimals, _format, _explanation, _isTranslated);
    }

    /// <summary>
    /// Returns a new VarValue with absolute (non-negative) value.
    /// </summary>
    /// <returns>New VarValue with abs value</returns>
    public VarValue WithAbsValue()
    {
        // Symbol and unit are kept, so a rendered result still shows the original symbol even
        // though only its magnitude remains.
        return new VarValue(Math.Abs(_value), _symbol, _unit, _decimalPlaces, _format, _explanation, _isTranslated);
    }

    /// <summary>
    /// Returns a new VarValue with custom format string.
    /// </summary>
    /// <param name="format">Format string (e.g., "f2")</param>
    /// <returns>New VarValue with format set</returns>
    public VarValue WithFormat(string format)
    {
        // A format wins over decimal places at render time; for example
        // WithDecimalPlaces(3).WithFormat("f2") renders with "f2", not three decimals.
        return new VarValue(_value, _symbol, _unit, _decimalPlaces, format, _explanation, _isTranslated);
    }

    /// <summary>
    /// Converts this VarValue to a Term (DirectValueTerm).
    /// Used for operator overloading in equations.
    /// </summary>
    public Term ToTerm()
    {
        // Explanation is dropped here; a translation key is resolved now, as the other
        // conversions resolve it, so the term shows the translated symbol.
        return new DirectValueTerm(_value, ResolveSymbol(), _unit, _decimalPlaces, _format);
    }

    /// <summary>
    /// Converts this VarValue to DocumentDoubleValueHtml (HTML-formatted presentation).
    /// Preserves formatting from DecimalPlaces and Format properties.
    /// </summary>
    public IDocumentValue ToHtmlValue(IUnits units)
    {
        // HasDirectMetadata is constant true, so this guard never throws.
        if (!HasDirectMetadata)
            throw new InvalidOperationException("ToHtmlValue requires compile-time metadata (Symbol/Unit)");
        var unit = units.GetUnit(_unit);
        var symbol = ResolveSymbol();
        // The HTML value is handed to ApplyFormatting, which takes a DocumentDoubleValue, so the
        // two outputs share one formatting path.
        var doc = new DocumentDoubleValueHtml(unit, symbol, _value);
        return ApplyFormatting(doc);
    }

    /// <summary>
    /// Converts this VarValue to DocumentDoubleValue (Word-formatted presentation).
    /// Preserves formatting from DecimalPlaces and Format properties.
    /// </summary>
    public IDocumentValue ToDocumentValue(IUnits units)
    {
        var unit = units.GetUnit(_unit);
        var symbol = ResolveSymbol();
        var doc = new DocumentDoubleValue(unit, symbol, _value);
        return ApplyFormatting(doc);
    }

    private string ResolveSymbol()
    {
        // When the flag is set the stored symbol is a translation key, resolved at render time so
        // the current language applies.
        if (_isTranslated)
        {
            var localized = LocalizedString.Translated(_symbol);
            return localized.Value;
        }
        return _symbol;
    }

    private DocumentDoubleValue ApplyFormatting(DocumentDoubleValue doc)
    {
        // Format is checked first; decimal places apply only when no format is set.
        if (_format is not null)
            return doc.WithFormat(_format);
        if (_decimalPlaces.HasValue)
            return doc.WithAuto(_decimalPlaces.Value);
        return doc;
    }

    /// <summary>
    /// Implicit conversion to double for backward compatibility.
    /// </summary>
    public static implicit operator double(VarValue v) => v._value;

    /// <summary>
    /// Implicit conversion to Term for operator overloading.
    /// </summary>
    public static implicit operator Term(VarValue v) => v.ToTerm();

    // --- VarValue ↔ VarValue operators (return Term) ---

    public static Term operator +(VarValue a, VarValue b) => new AddTerm(a.ToTerm(), b.ToTerm());
    /// <summary>
    /// Every operator builds a Term tree instead of computing a number; the numeric result must be
    /// supplied separately, for example through == with a result VarValue.
    /// </summary>
    public static Term operator -(VarValue a, VarValue b) => new SubtractTerm(a.ToTerm(), b.ToTerm());
    public static Term operator *(VarValue a, VarValue b) => new ProductTerm(new[] { a.ToTerm(), b.ToTerm() });
    public static Term operator /(VarValue a, VarValue b) => new FractionTerm(a.ToTerm(), b.ToTerm());

    // --- VarValue ↔ Term operators ---

    public static Term operator +(VarValue a, Term b) => new AddTerm(a.ToTerm(), b);
    public static Term operator +(Term a, VarValue b) => new AddTerm(a, b.ToTerm());
    public static Term operator -(VarValue a, Term b) => new SubtractTerm(a.ToTerm(), b);
    public static Term operator -(Term a, VarValue b) => new SubtractTerm(a, b.ToTerm());
    public static Term operator *(VarValue a, Term b) => new ProductTerm(new[] { a.ToTerm(), b });
    public static Term operator *(Term a, VarValue b) => new ProductTerm(new[] { a, b.ToTerm() });
    public static Term operator /(VarValue a, Term b) => new FractionTerm(a.ToTerm(), b);
    public static Term operator /(Term a, VarValue b) => new FractionTerm(a, b.ToTerm());

    // --- VarValue ↔ int operators ---

    public static Term operator *(VarValue a, int b) => new ProductTerm(new[] { a.ToTerm(), new ConstantTerm(b, 0) });
    public static Term operator *(int a, VarValue b) => new ProductTerm(new[] { new ConstantTerm(a, 0), b.ToTerm() });
    public static Term operator /(VarValue a, int b) => new FractionTerm(a.ToTerm(), new ConstantTerm(b, 0));
    public static Term operator /(int a, VarValue b) => new FractionTerm(new ConstantTerm(a, 0), b.ToTerm());
    public static Term operator +(VarValue a, int b) => new AddTerm(a.ToTerm(), new ConstantTerm(b, 0));
    public static Term operator +(int a, VarValue b) => new AddTerm(new ConstantTerm(a, 0), b.ToTerm());
    public static Term operator -(VarValue a, int b) => new SubtractTerm(a.ToTerm(), new ConstantTerm(b, 0));
    public static Term operator -(int a, VarValue b) => new SubtractTerm(new ConstantTerm(a, 0), b.ToTerm());

    // --- VarValue ↔ double operators ---

    public static Term operator *(VarValue a, double b) => new ProductTerm(new[] { a.ToTerm(), new ConstantTerm(b) });
    public static Term operator *(double a, VarValue b) => new ProductTerm(new[] { new ConstantTerm(a), b.ToTerm() });
    public static Term operator /(VarValue a, double b) => new FractionTerm(a.ToTerm(), new ConstantTerm(b));
    public static Term operator /(double a, VarValue b) => new FractionTerm(new ConstantTerm(a), b.ToTerm());

    // --- Comparison operators (for inequalities) ---

    public static InequalityBuilder operator >=(VarValue a, VarValue b) => a.ToTerm() >= b.ToTerm();
    public static InequalityBuilder operator <=(VarValue a, VarValue b) => a.ToTerm() <= b.ToTerm();
    public static InequalityBuilder operator >(VarValue a, VarValue b) => a.ToTerm() > b.ToTerm();
    public static InequalityBuilder operator <(VarValue a, VarValue b) => a.ToTerm() < b.ToTerm();

    // VarValue <-> Term comparisons
    public static InequalityBuilder operator >=(VarValue a, Term b) => a.ToTerm() >= b;
    public static InequalityBuilder operator >=(Term a, VarValue b) => a >= b.ToTerm();
    public static InequalityBuilder operator <=(VarValue a, Term b) => a.ToTerm() <= b;
    public static InequalityBuilder operator <=(Term a, VarValue b) => a <= b.ToTerm();
    public static InequalityBuilder operator >(VarValue a, Term b) => a.ToTerm() > b;
    public static InequalityBuilder operator >(Term a, VarValue b) => a > b.ToTerm();
    public static InequalityBuilder operator <(VarValue a, Term b) => a.ToTerm() < b;
    public static InequalityBuilder operator <(Term a, VarValue b) => a < b.ToTerm();

    /// <summary>
    /// Creates an equation builder for Assign operator.
    /// Overloads: Term == VarValue, VarValue == VarValue
    /// </summary>
    public static EquationBuilder operator ==(Term expression, VarValue result) =>
        new EquationBuilder(expression, result.ToTerm());

    public static EquationBuilder operator ==(VarValue expression, VarValue result) =>
        new EquationBuilder(expression.ToTerm(), result.ToTerm());

    /// <summary>
    /// Not equals operator - throws not supported for equations.
    /// </summary>
    public static EquationBuilder operator !=(Term expression, VarValue result) =>
        throw new NotSupportedException("Use == for equations");

    public static EquationBuilder operator !=(VarValue expression, VarValue result) =>
        throw new NotSupportedException("Use == for equations");

    /// <summary>
    /// Equals method for comparison.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj is VarValue v && _value == v._value;

    /// <summary>
    /// GetHashCode for consistent hashing.
    /// </summary>
    public override int GetHashCode() => _value.GetHashCode();

    // --- Function methods ---
    
    /// <summary>
    /// Absolute value of this VarValue.
    /// </summary>
    public AbsTerm Abs() => new(ToTerm());
    
    /// <summary>
    /// Square root of this VarValue.
    /// </summary>
    public SqrtTerm Sqrt() => new(ToTerm());
    
    /// <summary>
    /// Sine of this VarValue.
    /// </summary>
    public SinTerm Sin(int power = 1) => new(ToTerm(), power);
    
    /// <summary>
    /// Cosine of this VarValue.
    /// </summary>
    public CosTerm Cos(int power = 1) => new(ToTerm(), power);
    
    /// <summary>
    /// Cotangent of this VarValue.
    /// </summary>
    public CotTerm Cot() => new(ToTerm());
    
    /// <summary>
    /// Tangent of this VarValue.
    /// </summary>
    public TanTerm Tan() => new(ToTerm());
    
    /// <summary>
    /// Wraps this VarValue in square brackets.
    /// </summary>
    public BracketTerm Bracket() => new(ToTerm());
    
    /// <summary>
    /// Wraps this VarValue in parentheses.
    /// </summary>
    public ParenTerm Paren() => new(ToTerm());
    
    /// <summary>
    /// Power operation with int exponent.
    /// </summary>
    public PowerTerm Pow(int exponent) => new(ToTerm(), new ConstantTerm(exponent, 0));
    
    /// <summary>
    /// Power operation with Term exponent.
    /// </summary>
    public PowerTerm Pow(Term exponent) => new(ToTerm(), exponent);

    /// <summary>
    /// Returns a new VarValue with a different numeric value but same unit/symbol metadata.
    /// </summary>
    public VarValue WithValue(double newValue) =>
        new VarValue(newValue, _symbol, _unit, _decimalPlaces, _format, _explanation, _isTranslated);

    /// <summary>
    /// Creates a VarValue with a translated symbol/unit.
    /// The translationKey will be resolved via LocalizedString.Translated at render time.
    /// </summary>
    public static VarValue Translated(double value, string translationKey, string unit) =>
        new VarValue(value, translationKey, unit, null, null, null, isTranslated: true);

    /// <summary>
    /// Converts this VarValue to a paper-style equation (DocumentExpressValue).
    /// </summary>
    /// <param name="units">Units implementation for unit lookup</param>
    /// <returns>DocumentExpressValue containing this VarValue</returns>
    public DocumentEquation ToExpressEquation(IUnits units) =>
        new DocumentExpressValue(ToDocumentValue(units));

    /// <summary>
    /// Formats this VarValue as LocalizedString with HTML markup.
    /// Displays: "Symbol = value unit" in the specified format.
    /// </summary>
    /// <param name="units">Units implementation</param>
    /// <param name="format">Format specifier (default: SymbolEqualsValueUnit)</param>
    /// <returns>LocalizedString with formatted HTML output</returns>
    public LocalizedString ToFormattedText(IUnits units, VarFormat format = VarFormat.SymbolEqualsValueUnit)
    {
        var htmlValue = ToHtmlValue(units);
        // Any VarFormat not listed here, including the default, renders as "symbol = value unit",
        // for example "m = 12.50 kg".
        var text = format switch
        {
            VarFormat.Symbol => ValueHelper.PresentedString(htmlValue, EPresentedStrings.HtmlSymbol),
            VarFormat.Value => ValueHelper.PresentedString(htmlValue, EPresentedStrings.Value),
            VarFormat.ValueUnit => ValueHelper.PresentedString(htmlValue, EPresentedStrings.Value) + " " + ValueHelper.PresentedString(htmlValue, EPresentedStrings.Unit),
            VarFormat.SymbolWithUnit => ValueHelper.PresentedString(htmlValue, EPresentedStrings.HtmlSymbolWithUnitInSquareBrackets),
            _ => ValueHelper.PresentedString(htmlValue, EPresentedStrings.HtmlSymbol) + " = " + ValueHelper.PresentedString(htmlValue, EPresentedStrings.Value) + " " + ValueHelper.PresentedString(htmlValue, EPresentedStrings.Unit)
        };
        
        // Wrapped as a literal so the already built HTML is not looked up as a translation key
        // again.
        return LocalizedString.Literal(text);
    }

    /// <summary>
    /// Division method returning Term (use == with a result VarValue to create equations).
    /// </summary>
    public DivideTerm Div(VarValue other) => new(this.ToTerm(), other.ToTerm());
    /// <summary>
    /// Division method returning Term (use == with a result VarValue to create equations).
    /// </summary>
    public DivideTerm Div(Term other) => new(this.ToTerm(), other);
    /// <summary>
    /// Division method returning Term (use == with a result VarValue to create equations).
    /// </summary>
    public DivideTerm Div(int other) => new(this.ToTerm(), new ConstantTerm(other, 0));
    /// <summary>
    /// Division method returning Term (use == with a result VarValue to create equations).
    /// </summary>
    public DivideTerm Div(double other) => new(this.ToTerm(), new ConstantTerm(other));
}
