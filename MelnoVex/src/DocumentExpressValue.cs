/*
 * Wraps one document value, or a label and value pair, as an equation that always counts as
 * consistent. Value and Symbol pass through from the wrapped value and give empty text when it is
 * null. GetStringEquation writes "symbol = value" and picks its unit layout by whether the value
 * is a DocumentDoubleValue.
 */
using MelnoVex.Model;

namespace MelnoVex
{
    /// <summary>
    /// Predefined equation blocks
    /// </summary>
    public class DocumentExpressValue : DocumentEquation
    {
        private readonly IDocumentValue _value;

        public DocumentExpressValue(IDocumentValue documentValue)
        {
            _value = documentValue;
        }

        /// <summary>
        /// The pair is stored as a DocumentStringValue, so GetStringEquation takes the ValueUnit
        /// path for it.
        /// </summary>
        public DocumentExpressValue(LocalizedString label, LocalizedString value)
        {
            _value = new DocumentStringValue(label, value);
        }

        #region Properties
        public override string Value => _value != null ? _value.Value : string.Empty;

        public override string Symbol => _value != null ? _value.Symbol : string.Empty;

        /// <summary>
        /// Always empty, so unit text appears only through GetStringEquation.
        /// </summary>
        public override string UnitAbbreviation => string.Empty;
        #endregion

        /// <summary>
        /// Returns empty text for a null value instead of calling ValueHelper.
        /// </summary>
        public string PresentedString(EPresentedStrings presentedString)
        {
            if (_value == null)
            {
                return string.Empty;
            }
            else
            {
                return ValueHelper.PresentedString(_value, presentedString);
            }
        }

        /// <summary>
        /// Always true, so this equation never makes a block conditional.
        /// </summary>
        public override bool CheckItselfConverted()
        {
            return true;
        }

        public override string GetStringEquation()
        {
            if (_value is DocumentDoubleValue documentDoubleValue)
            {
                var unitMetaData = documentDoubleValue.UnitMetadata;
                var unitAbbreviation = documentDoubleValue.UnitAbbreviation;

                if (!string.IsNullOrEmpty(unitMetaData) && !string.IsNullOrEmpty(unitAbbreviation))
                {
                    // The unit metadata is followed by a newline, then the abbreviation, matching
                    // the layout DocumentEquationInLine uses.
                    return $"{_value.Symbol} = {documentDoubleValue.Value}{Symbols.NumberUnitSpace}{unitMetaData}\n{unitAbbreviation}";
                }
                // Reached when either the metadata or the abbreviation is empty. An empty
                // abbreviation leaves the number followed only by the unit space.
                return $"{_value.Symbol} = {documentDoubleValue.Value}{Symbols.NumberUnitSpace}{unitAbbreviation}";
            }

            // Non-double values are rendered through the ValueUnit presentation.
            return _value == null ? string.Empty : $"{_value.Symbol} = {PresentedString(EPresentedStrings.ValueUnit)}";
            
        }
    }
}
