/*
 * Tests for localized text: how translation keys resolve through the replaceable
 * LocalizerProvider.GetText lookup, how literal and translated pieces join into composite strings
 * that remember each piece's key, and how translated values and string values pass translated
 * labels on to document values. The lookup is static and shared by all tests, so a test that swaps
 * it must restore it in a finally block.
 */
namespace MelnoVex.Tests;

public class LocalizationTests
{
    private static readonly IUnits Units = new TestUnits();

    [Fact]
    public void Translated_strings_come_from_the_embedded_english_texts()
    {
        Assert.Equal("Mass", LocalizedString.Translated("MASS").Value);
        // An unknown key does not throw; it resolves to a prefixed placeholder that names the key,
        // so a missing text stays visible in the output.
        Assert.Equal("Missing text: NO_SUCH_KEY", LocalizedString.Translated("NO_SUCH_KEY").Value);

        // The previous delegate is kept so that the finally block can put it back even if the
        // assertion fails; otherwise the lowercase lookup would leak into later tests.
        var previous = LocalizerProvider.GetText;
        LocalizerProvider.GetText = key => key.ToLowerInvariant();
        try
        {
            Assert.Equal("mass", LocalizedString.Translated("MASS").Value);
        }
        finally
        {
            LocalizerProvider.GetText = previous;
        }
        // The default lookup is back in place after the restore.
        Assert.Equal("Mass", LocalizedString.Translated("MASS").Value);
    }

    [Fact]
    public void Composites_keep_the_key_of_each_part()
    {
        // The + operator turns the plain "Total " into a literal part, and the grouped pair in
        // parentheses is flattened into the result, which lists four parts in all.
        var text = "Total " + LocalizedString.Translated("MASS") + (LocalizedString.Literal(":") + LocalizedString.Empty);
        Assert.True(text.IsComposite);
        Assert.Equal("Total Mass:", text.Value);
        // Literal parts carry a null key; the Empty part is kept as a part of its own rather than
        // dropped.
        Assert.Equal([null, "MASS", null, null], text.Parts.Select(p => p.TranslationKey));
        Assert.False(text.IsEmpty);
        Assert.True(LocalizedString.Empty.IsEmpty);
        // The default value of the type counts as empty, just like LocalizedString.Empty.
        Assert.True(default(LocalizedString).IsEmpty);
        Assert.False(LocalizedString.Translated("MASS").IsEmpty);
        // A single literal is not composite, so its Parts list is empty.
        Assert.Empty(LocalizedString.Literal("x").Parts);
    }

    [Fact]
    public void Translated_values_show_their_text_in_the_document()
    {
        // The translated text of the key stands in for the symbol; 12.5 in kg with the unit's 2
        // digits gives 12.50.
        var mass = VarValue.Translated(12.5, "MASS", "kg");
        Assert.Equal("Mass", mass.ToDocumentValue(Units).Symbol);
        Assert.Equal("Mass = 12.50 kg", mass.ToFormattedText(Units).Value);
        // Multiplying keeps the translated symbol and appends the factor to it.
        Assert.Equal("Mass 2", (mass * 2).ToDocumentValue(Units).Symbol);

        var material = new StringVarValue("S355", "MATERIAL").ToStringValue();
        Assert.Equal(("Material", "S355"), (material.Symbol, material.Value));
        var plain = "S355".AsVarValue().ToStringValue();
        Assert.Equal(("", "S355"), (plain.Symbol, plain.Value));
        // A null string becomes an empty value, not null.
        Assert.Equal("", ((string)null).AsVarValue().ToStringValue().Value);
        var grade = new StringVarValue(LocalizedString.Translated("MASS"), null).ToStringValue();
        // When the label is already a LocalizedString, its translation key survives into the
        // string value.
        Assert.Equal("MASS", grade.LocalizedString.TranslationKey);
    }

    [Fact]
    public void Doc_values_carry_value_symbol_unit_and_explanation_over()
    {
        // Raw value, symbol, unit and explanation are carried over; the decimal places set on the
        // VarValue do not reach DocValue, which reports null.
        var value = DocValue.From(new VarValue(12.5, "m", "kg", "MASS").WithDecimalPlaces(1));
        Assert.Equal((12.5, "m", "kg", "MASS", (int?)null), (value.RawValue, value.Symbol, value.Unit, value.Explanation, value.DecimalPlaces));

        var text = DocStringValue.From(new StringVarValue("S355", "MATERIAL"));
        // The label is the translated text of the key; a value made from a bare string has an
        // empty label.
        Assert.Equal(("S355", "Material"), (text.Text, text.Label));
        Assert.Equal(("S355", ""), (DocStringValue.From("S355".AsVarValue()).Text, DocStringValue.From("S355".AsVarValue()).Label));
    }
}
