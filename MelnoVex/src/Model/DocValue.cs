namespace MelnoVex.Model
{
    /// <summary>
    /// The document model's own numeric value. It is built from an evaluated <see cref="VarValue"/>
    /// or directly, e.g. by tests.
    /// </summary>
    public readonly struct DocValue
    {
        /// <summary>Raw value in the variable's native unit.</summary>
        public double RawValue { get; }

        /// <summary>Kernel symbol, possibly containing LaTeX markup.</summary>
        public string Symbol { get; }

        /// <summary>Unit display string, verbatim.</summary>
        public string Unit { get; }

        /// <summary>Rounding override; null means use the unit's default.</summary>
        public int? DecimalPlaces { get; }

        /// <summary>Explanation key, used for per-value explanation rendering.</summary>
        public string Explanation { get; }

        public DocValue(double rawValue, string symbol, string unit, int? decimalPlaces = null, string explanation = null)
        {
            RawValue = rawValue;
            // Symbol and unit are never null after construction; DecimalPlaces and Explanation may
            // be.
            Symbol = symbol ?? string.Empty;
            Unit = unit ?? string.Empty;
            DecimalPlaces = decimalPlaces;
            Explanation = explanation;
        }

        /// <summary>
        /// Builds a DocValue from an evaluated kernel <see cref="VarValue"/>.
        /// </summary>
        public static DocValue From(VarValue v)
        {
            // DecimalPlaces is not taken from the kernel value, so values built here always use
            // the unit's default rounding.
            return new DocValue(v.Value, v.Symbol, v.Unit, explanation: v.Explanation);
        }

        /// <summary>
        /// Builds a headless constant: a bare number with no kernel symbol or unit.
        /// </summary>
        public static DocValue Constant(double value, int decimals = 2)
        {
            // Constants default to 2 decimals, e.g. Constant(3.14159) carries DecimalPlaces = 2.
            return new DocValue(value, string.Empty, string.Empty, decimals);
        }
    }
}
