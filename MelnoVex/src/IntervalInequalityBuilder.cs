using System;
using System.Collections.Generic;
using MelnoVex.Symbology;
using DocumentKit;

namespace MelnoVex;

public class IntervalInequalityBuilder
{
    readonly InequalityBuilder _first;
    readonly InequalityBuilder _second;
    List<(string code, string clause)> _references;

    public IntervalInequalityBuilder(InequalityBuilder first, InequalityBuilder second)
    {
        _first = first;
        _second = second;
    }

    /// <summary>
    /// Adds a normative reference to the interval inequality.
    /// </summary>
    /// <param name="code">Document code.</param>
    /// <param name="clause">Clause number.</param>
    /// <returns>This builder for chaining.</returns>
    public IntervalInequalityBuilder WithReference(string code, string clause)
    {
        _references ??= new List<(string, string)>();
        _references.Add((code, clause));
        return this;
    }

    /// <summary>
    /// Builds the interval inequality.
    /// </summary>
    /// <param name="units">Unit system.</param>
    /// <returns>DocumentIntervalEquationInLine ready to use.</returns>
    public DocumentIntervalEquationInLine Build(IUnits units)
    {
        // The references are discarded here; use BuildWithReferences to keep them.
        var (equation, _) = BuildCore(units);
        return equation;
    }

    /// <summary>
    /// Builds the interval inequality with references.
    /// </summary>
    /// <param name="units">Unit system.</param>
    /// <returns>Built expression with equation and references.</returns>
    public BuiltExpression BuildWithReferences(IUnits units)
    {
        var (equation, references) = BuildCore(units);
        return new BuiltExpression(equation, references);
    }

    /// <summary>
    /// Core build logic shared by Build() and BuildWithReferences().
    /// </summary>
    (DocumentIntervalEquationInLine equation, List<(string code, string clause)> references) BuildCore(IUnits units)
    {
        // The operators come from each builder's type, so both builders must point the same way
        // for the chain to read as an interval, for example a ≤ x with x ≤ b giving a ≤ x ≤ b.
        IDocumentOperator opA = _first.Type switch
        {
            InequalityType.GreaterThanOrEqual => new DocumentLaTeXGreaterThanOrEqualTo(),
            InequalityType.LessThanOrEqual => new DocumentLaTeXLessThanOrEqualTo(),
            InequalityType.GreaterThan => new DocumentLaTeXGreater(),
            InequalityType.LessThan => new DocumentLaTeXLess(),
            _ => throw new ArgumentOutOfRangeException()
        };

        IDocumentOperator opB = _second.Type switch
        {
            InequalityType.GreaterThanOrEqual => new DocumentLaTeXGreaterThanOrEqualTo(),
            InequalityType.LessThanOrEqual => new DocumentLaTeXLessThanOrEqualTo(),
            InequalityType.GreaterThan => new DocumentLaTeXGreater(),
            InequalityType.LessThan => new DocumentLaTeXLess(),
            _ => throw new ArgumentOutOfRangeException()
        };

        // The middle value is the first builder's right term, and the bound is the second
        // builder's right term.
        var equation = new DocumentIntervalEquationInLine(
            _first.LeftTerm.ToDocumentValue(units),
            opA,
            _first.RightTerm.ToDocumentValue(units),
            opB,
            _second.RightTerm.ToDocumentValue(units));

        // Only references added to this interval are returned; references on the two inner
        // builders are not merged, and the result is null if none were added.
        return (equation, _references);
    }
}
