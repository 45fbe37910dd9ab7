using MelnoVex.Model;
using DocumentKit;

namespace MelnoVex;

/// <summary>
/// Wraps a string value for use in table rows,
/// bridging a LocalizedString to VarValue's translation key mechanism.
/// </summary>
public readonly struct StringVarValue
{
    private readonly LocalizedString _value;
    private readonly string _translationKey;

    /// <summary>
    /// Initializes a new instance wrapping a string value with a translation key.
    /// </summary>
    public StringVarValue(string? value, string translationKey)
    {
        // A null value becomes an empty literal, so the rendered value is never null.
        _value = LocalizedString.Literal(value ?? string.Empty);
        _translationKey = translationKey;
    }

    /// <summary>
    /// Initializes a new instance wrapping a LocalizedString with its own translation key.
    /// </summary>
    public StringVarValue(LocalizedString value, string translationKey)
    {
        _value = value;
        _translationKey = translationKey;
    }

    /// <summary>
    /// Converts this to a DocumentStringValue for rendering.
    /// </summary>
    public DocumentStringValue ToStringValue()
    {
        // A null or empty key renders the value alone, without a translated label.
        if (string.IsNullOrEmpty(_translationKey))
        {
            return new DocumentStringValue(_value);
        }
        return new DocumentStringValue(LocalizedString.Translated(_translationKey).Value, _value);
    }
}

/// <summary>
/// Extension method for wrapping strings as string var values.
/// </summary>
public static class StringVarValueExtensions
{
    /// <summary>
    /// Wraps a string into a <see cref="StringVarValue"/> with no translation.
    /// </summary>
    public static StringVarValue AsVarValue(this string? value)
    {
        // The null key selects the untranslated path in ToStringValue.
        return new StringVarValue(value, null);
    }
}
