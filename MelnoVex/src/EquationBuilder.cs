namespace MelnoVex
{
    /// <summary>
    /// Wrapper for DocumentEquationInLine with optional interpretation clause.
    /// Supports implicit conversion to DocumentEquationInLine.
    /// </summary>
    public class BuiltEquation
    {
        public DocumentEquationInLine Equation { get; }
        public List<(string Code, string Clause)> References { get; }

        public BuiltEquation(DocumentEquationInLine equation, List<(string, string)> references = null)
        {
            Equation = equation;
            // A null list becomes an empty one, so callers can enumerate References without a null
            // check.
            References = references ?? [];
        }

        /// <summary>
        /// Implicit conversion lets a built result be passed wherever the plain equation is
        /// expected, dropping the references.
        /// </summary>
        public static implicit operator DocumentEquationInLine(BuiltEquation built)
            => built.Equation;
    }

    /// <summary>
    /// Wrapper for DocumentEquation (inline equation value) with optional interpretation clause.
    /// Supports implicit conversion to DocumentEquation.
    /// </summary>
    public class BuiltExpression
    {
        public DocumentEquation Equation { get; }
        public List<(string Code, string Clause)> References { get; }

        public BuiltExpression(DocumentEquation equation, List<(string, string)> references = null)
        {
            Equation = equation;
            References = references ?? [];
        }

        public BuiltExpression WithReference(string code, string clause)
        {
            // Mutates and returns the same instance, so every holder of this object sees the added
            // reference.
            References.Add((code, clause));
            return this;
        }

        public BuiltExpression WithReference((string, string) reference)
        {
            return WithReference(reference.Item1, reference.Item2);
        }

        public static implicit operator DocumentEquation(BuiltExpression built)
            => built.Equation;
    }

    /// <summary>
    /// Extension methods for adding clauses to equation-related objects.
    /// </summary>
    public static class DocumentEquationExtensions
    {
        public static BuiltExpression WithReference(this DocumentEquation equation, string code, string clause)
        {
            // Wraps the equation in a new BuiltExpression holding a one-item list; later
            // WithReference calls add to that list.
            return new BuiltExpression(equation, [(code, clause)]);
        }

        public static BuiltExpression WithReference(this DocumentEquation equation, (string, string) reference)
        {
            return WithReference(equation, reference.Item1, reference.Item2);
        }
    }

    /// <summary>
    /// Builder for declarative equation verification and rendering.
    /// </summary>
    public class EquationBuilder
    {
        private readonly Term _expression;
        private readonly Term _resultTerm;
        private readonly Lazy<double> _resultValue;
        private List<(string Code, string Clause)> _references;
        private bool _abbreviatedSymbol  = false;
        private const double DEFAULT_TOLERANCE = 1e-6;
        private bool _onlyValue = false;

        public EquationBuilder(Term expression, Term result)
        {
            _expression = expression;
            _resultTerm = result;
            // Lazy means the stored result is evaluated once on first use; later changes to its
            // leaves are not seen by StoredValue, while ComputedValue re-evaluates each time.
            _resultValue = new Lazy<double>(() => result.Evaluate());
        }

        /// <summary>
        /// Computed value from the expression.
        /// </summary>
        public double ComputedValue => _expression.Evaluate();

        /// <summary>
        /// Stored value from result.
        /// </summary>
        public double StoredValue => _resultValue.Value;

        internal Term ResultTerm => _resultTerm;

        /// <summary>
        /// Checks if the expression value matches the result value within tolerance.
        /// Uses relative tolerance: 1e-6 * max(1.0, |expected|)
        /// </summary>
        public bool IsValid => IsValidWithTolerance(DEFAULT_TOLERANCE);

        /// <summary>
        /// Checks if the expression value matches the result value within the specified tolerance.
        /// </summary>
        public bool IsValidWithTolerance(double tolerance)
        {
            // Relative tolerance above magnitude 1, absolute below: with expected 5000 and default
            // 1e-6, differences under 0.005 pass; with expected 0.2 the limit stays 1e-6.
            var diff = Math.Abs(ComputedValue - StoredValue);
            var scale = Math.Max(1.0, Math.Abs(StoredValue));
            // Strict less-than, so a zero tolerance never passes, and any NaN on either side
            // fails.
            return diff < tolerance * scale;
        }

        public EquationBuilder WithReference(string code, string clause)
        {
            // The list is created on first use, so a builder with no references passes null and
            // BuiltEquation turns it into an empty list.
            _references ??= [];
            _references.Add((code, clause));
            return this;
        }

        public EquationBuilder WithReference((string, string) reference)
        {
            return WithReference(reference.Item1, reference.Item2);
        }

        public EquationBuilder WithReference(string clause)
        {
            // A reference with no code, only a clause, is stored with an empty code.
            return WithReference(string.Empty, clause);
        }

        /// <summary>
        /// Comparing a builder lets an inequality show the whole equation on its left side rather
        /// than just a term.
        /// </summary>
        public static InequalityBuilder operator >=(EquationBuilder eq, Term right) =>
            new InequalityBuilder(eq, right, InequalityType.GreaterThanOrEqual);

        public static InequalityBuilder operator <=(EquationBuilder eq, Term right) =>
            new InequalityBuilder(eq, right, InequalityType.LessThanOrEqual);

        public static InequalityBuilder operator >(EquationBuilder eq, Term right) =>
            new InequalityBuilder(eq, right, InequalityType.GreaterThan);

        public static InequalityBuilder operator <(EquationBuilder eq, Term right) =>
            new InequalityBuilder(eq, right, InequalityType.LessThan);

        /// <summary>
        /// Display only the abbreviated symbol without the numeric value.
        /// </summary>
        public EquationBuilder WithAbbreviatedSymbol()
        {
            _abbreviatedSymbol = true;
            return this;
        }

        public EquationBuilder WithOnlyValue()
        {
            _onlyValue = true;
            return this;
        }

        /// <summary>
        /// Builds a rendered equation from the expression and result.
        /// </summary>
        public DocumentEquationInLine Build(IUnits units)
        {
            return BuildWithReferences(units).Equation;
        }

        /// <summary>
        /// Builds a rendered equation from the expression and result, including any references.
        /// </summary>
        public BuiltEquation BuildWithReferences(IUnits units)
        {
            var resultDoc = _resultTerm.ToDocumentValue(units);
            var expressionDoc = _expression.ToDocumentValue(units);

            // Abbreviated symbol takes priority over value-only when both are set.
            var displayMode = _abbreviatedSymbol
                ? EquationDisplayMode.AbbreviatedSymbol
                : _onlyValue
                    ? EquationDisplayMode.ValueOnly
                    : EquationDisplayMode.Full;

            // Result goes first and expression second, matching the result = expression layout.
            var equation = new DocumentEquationInLine(resultDoc, expressionDoc, displayMode);

            return new BuiltEquation(equation, _references);
        }
    }

    /// <summary>
    /// Exception thrown when equation validation fails.
    /// </summary>
    public class EquationValidationException : Exception
    {
        public EquationValidationException(string message) : base(message)
        {
        }
    }
}
