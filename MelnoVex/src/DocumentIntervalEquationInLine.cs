/*
 * Typesets a double-bounded interval such as a ≤ x ≤ b from three values and two operators. Value
 * and Symbol each join all five parts in order, no unit text is produced, and the self-check
 * always passes.
 */
namespace MelnoVex
{
    public class DocumentIntervalEquationInLine : DocumentEquation
    {
        private readonly IDocumentValue _left;
        private readonly IDocumentOperator _betweenLeftAndMiddle;
        private readonly IDocumentValue _middle;
        private readonly IDocumentOperator _betweenMiddleAndRight;
        private readonly IDocumentValue _right;

        public DocumentIntervalEquationInLine(IDocumentValue left, IDocumentOperator betweenLeftAndMiddle, IDocumentValue middle, IDocumentOperator betweenMiddleAndRight, IDocumentValue right)
        {
            _left = left;
            _betweenLeftAndMiddle = betweenLeftAndMiddle;
            _middle = middle;
            _betweenMiddleAndRight = betweenMiddleAndRight;
            _right = right;
        }
        #region Properties
        public override string Value => _left.Value + _betweenLeftAndMiddle.Value + _middle.Value + _betweenMiddleAndRight.Value + _right.Value;

        public override string Symbol => _left.Symbol + _betweenLeftAndMiddle.Symbol + _middle.Symbol + _betweenMiddleAndRight.Symbol + _right.Symbol;

        public override string UnitAbbreviation => string.Empty;
        #endregion

        public override bool CheckItselfConverted()
        {
            return true;
        }

        public override string GetStringEquation()
        {
            // The output is the symbolic chain, the formatted semicolon, the numeric chain and a
            // closing TeX semicolon.
            return Symbol + Symbols.FormattedSemicolon + Value + Symbols.Semicolon.Tex;
        }
    }
}
