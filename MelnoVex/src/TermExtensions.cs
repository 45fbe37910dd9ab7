/*
 * Extension shortcuts that wrap any term in a bracket or parenthesis node.
 */
namespace MelnoVex
{
    public static class TermExtensions
    {
        public static BracketTerm Bracket(this Term term) => new BracketTerm(term);
        public static ParenTerm Paren(this Term term) => new ParenTerm(term);
    }
}
