using MelnoVex.Model;

namespace MelnoVex.Model.Blocks
{
    /// <summary>
    /// A per-value paragraph.
    /// Emits <c>&lt;p&gt;&lt;symbol&gt; ... &lt;explanation&gt;&lt;/p&gt;</c>. The symbol is HTML-converted
    /// via <see cref="DocumentValue.ConvertSymbolToHtml"/>; the explanation is the translation key in
    /// <see cref="DocValue.Explanation"/>.
    /// </summary>
    public class ExplanationBlock : IDocumentBlock
    {
        public DocValue Variable { get; }

        public string CssClass { get; }

        public ExplanationBlock(DocValue variable, string cssClass = null)
        {
            // Variable is a struct copy; the symbol and explanation are fixed once the block is
            // built.
            Variable = variable;
            CssClass = cssClass;
        }

        public DocumentBlockKind Kind => DocumentBlockKind.Explanation;

        // The symbol + explanation is one atomic paragraph; break AROUND it, never inside it.
        public bool AllowPageBreakInside => false;
    }
}
