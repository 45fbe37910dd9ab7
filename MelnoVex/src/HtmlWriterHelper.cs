using System.Net;
using System.Text.RegularExpressions;
using System.Web.UI;
using MelnoVex;

namespace DCEHtml
{
    /// <summary>
    /// Small helpers for writing text into HTML.
    /// </summary>
    public static class HtmlWriterHelper
    {
        /// <summary>
        /// Encodes text for HTML, but lets the tags and character references that symbols and
        /// units carry (such as &lt;sub&gt; or &amp;sigma;) through as markup.
        /// </summary>
        public static string HtmlEncode(string text)
        {
            if (text == null) return null;
            var parts = Regex.Split(text, @"(</?[A-Za-z][^<>]*>|&(?:#[0-9]+|#[xX][0-9A-Fa-f]+|[A-Za-z][A-Za-z0-9]*);)");
            return string.Concat(parts.Select((part, i) => i % 2 == 1 ? part : WebUtility.HtmlEncode(part)));
        }

        /// <summary>
        /// Writes a literal span, like a literal LocalizedString gets, around text that is already
        /// HTML, so the text is not encoded again.
        /// </summary>
        public static void WriteStringSpan(HtmlTextWriter writer, string html)
        {
            writer.AddAttribute(HtmlDocumentAttributes.Class, HtmlElementStyles.Convert);
            writer.AddAttribute(HtmlDocumentAttributes.DataString, html);
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(html);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Writes the parts of a symbol, value and unit that presentedStrings selects, as
        /// ValueHelper.PresentedString joins them, in one string span.
        /// </summary>
        public static void RenderPresentedString(HtmlTextWriter writer, string symbol, string value, string unit, EPresentedStrings presentedStrings)
        {
            var shownSymbol = presentedStrings.HasFlag(EPresentedStrings.HtmlSymbol)
                ? DocumentValue.ConvertSymbolToHtml(symbol)
                : HtmlEncode(symbol);
            WriteStringSpan(writer, ValueHelper.Compose(shownSymbol, HtmlEncode(value), HtmlEncode(unit), presentedStrings));
        }
    }
}
