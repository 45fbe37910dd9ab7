/*
 * Inequation that also holds a result, body and limit value, and renders them as one chained check
 * after the inherited symbol and value.
 */
using MelnoVex.Symbology;
using DocumentKit;

namespace MelnoVex;

/// <summary>
/// Specialized inequation supporting body expression for equation shifting (CheckOfUltimate).
/// </summary>
public class ThreePartInequation : DocumentInequationInLine
{
    private readonly IDocumentValue _checkResult;
    private readonly IDocumentValue _checkBody;
    private readonly IDocumentValue _checkLimit;

    public ThreePartInequation(IDocumentValue leftSide, IDocumentOperator op, IDocumentValue rightSide,
        IDocumentValue checkResult, IDocumentValue checkBody, IDocumentValue checkLimit)
        : base(leftSide, op, rightSide)
    {
        _checkResult = checkResult;
        _checkBody = checkBody;
        _checkLimit = checkLimit;
    }

    /// <summary>
    /// The unit is appended only when the check result is a DocumentValue; for any other value the
    /// conditional access yields null, and string concatenation adds nothing.
    /// </summary>
    public override string GetStringEquation()
    {
        // Format: Symbol ; Value ; Result = Body Op Limit = Result Unit

        return Symbol + Symbols.Semicolon.Tex +
               Value + Symbols.Semicolon.Tex +
               _checkResult.Symbol + Symbols.Equal.Tex +
               _checkBody.Value + _documentOperator.Symbol + _checkLimit.Value +
               Symbols.Equal.Tex + _checkResult.Value + (_checkResult as DocumentValue)?.UnitAbbreviation;
    }
}
