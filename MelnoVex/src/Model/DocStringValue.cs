namespace MelnoVex.Model
{
    /// <summary>
    /// A string-type document value: the resolved runtime text plus its optional kernel symbol.
    /// Built from an evaluated string variable, so the document model stays free of kernel lookups.
    /// </summary>
    public readonly struct DocStringValue
    {
        /// <summary>The resolved runtime string.</summary>
        public string Text { get; }

        /// <summary>Optional kernel symbol behind the text.</summary>
        public string Label { get; }

        public DocStringValue(string text, string label = null)
        {
            // A null text becomes an empty string; the label may stay null.
            Text = text ?? string.Empty;
            Label = label;
        }

        public static DocStringValue From(StringVarValue v)
        {
            // The kernel value's symbol becomes the label.
            var ds = v.ToStringValue();
            return new DocStringValue(ds.Value, ds.Symbol);
        }
    }
}
