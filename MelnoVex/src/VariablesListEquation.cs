/*
 * Holds variable values as a single equation whose text comes only from GetStringEquation. Value,
 * Symbol and UnitAbbreviation are empty, and the self-check always passes.
 */
using System.Collections.Generic;
using System.Text;
using MelnoVex.Interfaces;

namespace MelnoVex
{
    public class VariablesListEquation : DocumentEquation
    {
        private readonly List<DocumentExpressValue> _expressions = new List<DocumentExpressValue>();

        public VariablesListEquation(IUnits units, params VarValue[] vars)
        {
            // Each variable is converted once here, in the order given.
            foreach (var variable in vars)
            {
                var documentValue = variable.ToDocumentValue(units);
                _expressions.Add(new DocumentExpressValue(documentValue));
            }
        }

        public override string Value => string.Empty;

        public override string Symbol => string.Empty;

        public override string UnitAbbreviation => string.Empty;

        public override bool CheckItselfConverted()
        {
            return true;
        }

        public override string GetStringEquation()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in _expressions)
            {
                // Separators go only between items, so three values give a;b;c with formatted
                // semicolons and nothing after the last.
                if (sb.Length > 0)
                {
                    sb.Append(Symbols.FormattedSemicolon);
                }
                sb.Append(item.GetStringEquation());
            }

            return sb.ToString();
        }
    }
}
