/*
 * Abstract base for one typeset equation: subclasses give the value, symbol and unit text, a
 * conversion self-check and the assembled string, and the special constant defaults to null.
 */
using MelnoVex.Model;

namespace MelnoVex
{
    public abstract class DocumentEquation:IDocumentValue
    {
        public abstract string Value { get; }

        public abstract string Symbol { get; }

        public abstract string UnitAbbreviation { get; }

        public abstract bool CheckItselfConverted();
        
        public abstract string GetStringEquation();

        public virtual double? SpecialConstantEquation()
        {
            return null;
        }
    }
}
