using System;
using System.Collections.Generic;
using MelnoVex.Model;
using MelnoVex.Symbology;
using DocumentKit;

namespace MelnoVex;

/// <summary>
/// Fluent builder for creating inequality equations.
/// </summary>
public class InequalityBuilder
{
    /// <summary>
    /// The left term; the equation constructor takes the equation's result term, so IsSatisfied
    /// and the interval builder compare and render the equation's result.
    /// </summary>
    readonly Term _leftSide;
    readonly Term _rightSide;
    readonly InequalityType _type;
    readonly EquationBuilder _leftEquation; // Support left equation
    /// <summary>
    /// Created on the first WithReference call; stays null when no reference is added, and that
    /// null is passed on to BuiltInequality.
    /// </summary>
    List<(string code, string clause)> _references;
    LocalizedString? _suffix;
    EquationBuilder? _rightEquation; // Support right equation
    VarValue? _resultCheckResult;
    VarValue? _resultCheckBody;
    VarValue? _resultCheckLimit;

    /// <summary>
    /// Initializes a new instance with terms (backward compatibility).
    /// </summary>
    public InequalityBuilder(Term leftSide, Term rightSide, InequalityType type)
    {
        _leftSide = leftSide;
        _rightSide = rightSide;
        _type = type;
    }

    /// <summary>
    /// Initializes a new instance with an equation for the left side.
    /// </summary>
    /// <param name="leftEquation">Equation for the left side (takes precedence over leftSide term).</param>
    /// <param name="rightSide">Right side term.</param>
    /// <param name="type">Inequality type.</param>
    public InequalityBuilder(EquationBuilder leftEquation, Term rightSide, InequalityType type)
    {
        _leftEquation = leftEquation;
        _leftSide = leftEquation.ResultTerm;
        _rightSide = rightSide;
        _type = type;
    }

    /// <summary>
    /// Read by IntervalInequalityBuilder, which renders the terms only and ignores equations,
    /// suffixes and result checks set here.
    /// </summary>
    internal Term LeftTerm => _leftSide;
    internal Term RightTerm => _rightSide;
    internal InequalityType Type => _type;

    /// <summary>
    /// Gets the calculated value of the left side.
    /// </summary>
    public double LeftValue => _leftSide.Evaluate();

    /// <summary>
    /// Gets the calculated value of the right side.
    /// </summary>
    public double RightValue => _rightSide.Evaluate();

    /// <summary>
    /// Gets whether the inequality is satisfied.
    /// </summary>
    public bool IsSatisfied
    {
        // Both terms are evaluated again on every access, and a NaN on either side makes every
        // comparison false.
        get
        {
            return _type switch
            {
                InequalityType.GreaterThanOrEqual => LeftValue >= RightValue,
                InequalityType.LessThanOrEqual => LeftValue <= RightValue,
                InequalityType.GreaterThan => LeftValue > RightValue,
                InequalityType.LessThan => LeftValue < RightValue,
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }

    /// <summary>
    /// Adds a normative reference to the inequality.
    /// </summary>
    /// <param name="code">Document code (e.g., "EN1993".)</param>
    /// <param name="clause">Clause number (e.g., "6.3.1.1".)</param>
    /// <returns>This builder for chaining.</returns>
    public InequalityBuilder WithReference(string code, string clause)
    {
        // References keep the order they were added in; duplicates are kept.
        _references ??= new List<(string, string)>();
        _references.Add((code, clause));
        return this;
    }

    /// <summary>
    /// Adds a normative reference to the inequality.
    /// </summary>
    public InequalityBuilder WithReference((string code, string clause) reference)
    {
        return WithReference(reference.code, reference.clause);
    }

    /// <summary>
    /// Adds a clause number to the inequality.
    /// </summary>
    public InequalityBuilder WithReference(string clause)
    {
        // An empty code marks a reference that has only a clause number.
        return WithReference(String.Empty, clause);
    }

    /// <summary>
    /// Adds a suffix to the inequality (for example "OK", "NOT OK").
    /// </summary>
    /// <param name="suffix">Suffix to add at the end.</param>
    /// <returns>This builder for chaining.</returns>
    public InequalityBuilder WithSuffix(string suffix)
    {
        _suffix = LocalizedString.Literal(suffix);
        return this;
    }

    public InequalityBuilder WithSuffix(LocalizedString suffix)
    {
        _suffix = suffix;
        return this;
    }

    /// <summary>
    /// The body defaults to the result itself, so the check reads Result = Result Op Limit.
    /// </summary>
    public InequalityBuilder WithResultCheck(VarValue result, VarValue limit)
    {
        _resultCheckResult = result;
        _resultCheckBody = result;
        _resultCheckLimit = limit;
        return this;
    }

    public InequalityBuilder WithResultCheck(VarValue result, VarValue bodyValue, VarValue limit)
    {
        _resultCheckResult = result;
        _resultCheckBody = bodyValue;
        _resultCheckLimit = limit;
        return this;
    }

    /// <summary>
    /// Sets the right side of the inequality as an equation.
    /// </summary>
    /// <param name="rightEquation">Equation for the right side.</param>
    /// <returns>This builder for chaining.</returns>
    public InequalityBuilder WithRightEquation(EquationBuilder rightEquation)
    {
        // Only changes what is rendered; IsSatisfied still compares the right-side term.
        _rightEquation = rightEquation;
        return this;
    }

    /// <summary>
    /// Creates an interval inequality (for example a ≤ x ≤ b).
    /// </summary>
    /// <param name="second">Second inequality for the interval.</param>
    /// <returns>IntervalInequalityBuilder for chaining.</returns>
    public IntervalInequalityBuilder And(InequalityBuilder second)
    {
        // The interval renders this builder's left, operator and right, then the second builder's
        // operator and right; the second builder's left term is never shown.
        return new IntervalInequalityBuilder(this, second);
    }

    /// <summary>
    /// Builds the inequality.
    /// </summary>
    /// <param name="units">Unit system.</param>
    /// <returns>DocumentInequationInLine ready to use.</returns>
    public DocumentInequationInLine Build(IUnits units)
    {
        var built = BuildWithReferences(units);
        return built.Inequality;
    }

    /// <summary>
    /// Builds the inequality (ready to use).
    /// </summary>
    /// <param name="units">Unit system.</param>
    /// <returns>DocumentInequationInLine ready to use.</returns>
    public BuiltInequality BuildWithReferences(IUnits units)
    {
        // An equation, when set, replaces the term on that side in the output.
        IDocumentValue leftSide = _leftEquation != null ? _leftEquation.Build(units) : _leftSide.ToDocumentValue(units);
        IDocumentValue rightSide = _rightEquation != null
            ? _rightEquation.Build(units)
            : _rightSide.ToDocumentValue(units);
        IDocumentOperator op = _type switch
        {
            InequalityType.GreaterThanOrEqual => new DocumentLaTeXGreaterThanOrEqualTo(),
            InequalityType.LessThanOrEqual => new DocumentLaTeXLessThanOrEqualTo(),
            InequalityType.GreaterThan => new DocumentLaTeXGreater(),
            InequalityType.LessThan => new DocumentLaTeXLess(),
            _ => throw new ArgumentOutOfRangeException()
        };
        DocumentInequationInLine inequality;
        // A suffix takes precedence; a result check set on the same builder is then dropped. Both
        // WithResultCheck overloads set result, body and limit together, so the body and limit are
        // non-null here.
        if (_suffix != null)
        {
            inequality = new DocumentInequationInLine(leftSide, op, rightSide, _suffix);
        }
        else if (_resultCheckResult != null)
        {
            // Create three-part inequation manually
            inequality = new ThreePartInequation(leftSide, op, rightSide,
                _resultCheckResult.Value.ToDocumentValue(units),
                _resultCheckBody!.Value.ToDocumentValue(units),
                _resultCheckLimit!.Value.ToDocumentValue(units));
        }
        else
        {
            inequality = new DocumentInequationInLine(leftSide, op, rightSide);
        }

        // The builder's own list is handed over without copying, so references added after
        // building also appear in this result.
        return new BuiltInequality(inequality, _references);
    }
}
