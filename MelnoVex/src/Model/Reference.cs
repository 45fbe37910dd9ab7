namespace MelnoVex.Model
{
    /// <summary>
    /// A reference to a normative clause.
    /// </summary>
    public readonly struct Reference
    {
        /// <summary>Reference code.</summary>
        public string Code { get; }

        /// <summary>Clause, e.g. "4.2".</summary>
        public string Clause { get; }

        public Reference(string code, string clause)
        {
            // Null code or clause becomes an empty string.
            Code = code ?? string.Empty;
            Clause = clause ?? string.Empty;
        }
    }
}
