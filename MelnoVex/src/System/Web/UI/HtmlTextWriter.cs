/*
 * Writes HTML to a wrapped TextWriter under the System.Web.UI names, with tag indentation.
 * Attributes queued by AddAttribute are emitted and cleared by the next RenderBeginTag. That call
 * pushes the tag so RenderEndTag can close tags in reverse order. Block tags put their content on
 * new lines one tab deeper, inline tags stay on one line, and void tags close themselves at once.
 * Tabs are written lazily, just before the next output after a line break.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace System.Web.UI
{
    public class HtmlTextWriter : TextWriter
    {
        private readonly TextWriter _innerWriter;
        /// <summary>
        /// Holds each open tag with its kind. Void tags are pushed too, so every RenderBeginTag
        /// pairs with one RenderEndTag.
        /// </summary>
        private readonly Stack<(string TagName, TagType Type)> _tagStack = new();
        /// <summary>
        /// A list rather than a dictionary, so order is kept and a repeated name is written twice.
        /// </summary>
        private readonly List<(string Name, string Value)> _attributes = new();
        private int _indentLevel;
        /// <summary>
        /// Set after each line break; the tabs for the current level are written only when
        /// something is next output.
        /// </summary>
        private bool _tabsPending;

        public HtmlTextWriter(TextWriter writer) { _innerWriter = writer ?? throw new ArgumentNullException(nameof(writer)); }

        public override Encoding Encoding => _innerWriter.Encoding;

        public virtual void AddAttribute(HtmlTextWriterAttribute key, string value) { AddAttribute(GetAttributeName(key), value); }

        public virtual void AddAttribute(string name, string value) { _attributes.Add((name, value)); }

        public virtual void RenderBeginTag(HtmlTextWriterTag tagKey) { RenderBeginTag(GetTagName(tagKey)); }

        public virtual void RenderBeginTag(string tagName)
        {
            var type = GetTagType(tagName);

            // Pending tabs go before any tag, so they never end up inside an inline tag's content.
            OutputTabs();

            _innerWriter.Write('<');
            _innerWriter.Write(tagName);

            // Values are encoded but names are not. A null value gives an empty attribute, since
            // TextWriter writes nothing for a null string.
            foreach (var (name, value) in _attributes)
            {
                _innerWriter.Write(' ');
                _innerWriter.Write(name);
                _innerWriter.Write("=\"");
                _innerWriter.Write(HtmlEncode(value));
                _innerWriter.Write('"');
            }
            _attributes.Clear();

            if (type == TagType.NonClosing)
            {
                _innerWriter.Write(" />");
                // Pushed even though nothing is left to close, so the caller's matching
                // RenderEndTag pops it silently.
                _tagStack.Push((tagName, TagType.NonClosing));
            }
            else
            {
                _innerWriter.Write('>');

                _tagStack.Push((tagName, type));

                // Only block tags break the line and deepen the indent. For example, a div holding
                // text x at level 0 comes out as "<div>", newline, tab, "x", newline, "</div>".
                if (type != TagType.Inline)
                {
                    _innerWriter.WriteLine();
                    _tabsPending = true;
                    _indentLevel++;
                }
            }
        }

        public virtual void RenderEndTag()
        {
            // An unmatched end call does nothing.
            if (_tagStack.Count == 0) { return; }

            var (tagName, type) = _tagStack.Pop();

            if (type == TagType.NonClosing) { return; }

            // The level drops before the line break, so the closing tag lines up with its opening
            // tag.
            if (type != TagType.Inline)
            {
                _indentLevel--;
                _innerWriter.WriteLine();
                _tabsPending = true;
            }
            OutputTabs();
            _innerWriter.Write("</");
            _innerWriter.Write(tagName);
            _innerWriter.Write('>');
        }

        public override void Write(string value)
        {
            OutputTabs();
            _innerWriter.Write(value);
        }

        public override void Write(char value)
        {
            OutputTabs();
            _innerWriter.Write(value);
        }

        public override void WriteLine(string value)
        {
            OutputTabs();
            _innerWriter.Write(value);
            _innerWriter.WriteLine();
            // The newline goes straight to the inner writer, so the next output starts with
            // indentation.
            _tabsPending = true;
        }

        public override void WriteLine()
        {
            OutputTabs();
            _innerWriter.WriteLine();
            _tabsPending = true;
        }

        public virtual void WriteBreak()
        {
            OutputTabs();
            // Written directly, without touching the tag stack.
            _innerWriter.Write("<br />");
        }

        public override void Flush() { _innerWriter.Flush(); }

        protected override void Dispose(bool disposing)
        {
            // Disposing this writer disposes the wrapped writer too.
            if (disposing) { _innerWriter?.Dispose(); }
            base.Dispose(disposing);
        }

        private void OutputTabs()
        {
            if (_tabsPending)
            {
                for (int i = 0; i < _indentLevel; i++) { _innerWriter.Write('\t'); }
                _tabsPending = false;
            }
        }

        private static TagType GetTagType(string tagName)
        {
            // Names are matched case-insensitively. Br, hr, img, input, meta and link are void,
            // while a, span, td and th are inline. Every other name, including tr and p, is a
            // block.
            if (tagName.Equals("br", StringComparison.OrdinalIgnoreCase) || tagName.Equals("hr", StringComparison.OrdinalIgnoreCase) || tagName.Equals("img", StringComparison.OrdinalIgnoreCase) || tagName.Equals("input", StringComparison.OrdinalIgnoreCase) || tagName.Equals("meta", StringComparison.OrdinalIgnoreCase) || tagName.Equals("link", StringComparison.OrdinalIgnoreCase)) { return TagType.NonClosing; }
            if (tagName.Equals("a", StringComparison.OrdinalIgnoreCase) || tagName.Equals("span", StringComparison.OrdinalIgnoreCase) || tagName.Equals("td", StringComparison.OrdinalIgnoreCase) || tagName.Equals("th", StringComparison.OrdinalIgnoreCase)) { return TagType.Inline; }
            return TagType.Block;
        }

        private static string HtmlEncode(string value)
        {
            if (string.IsNullOrEmpty(value)) { return value; }

            // Ampersands are replaced first so the entities added by later replacements are not
            // escaped again; single quotes are left as they are.
            return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        private static string GetTagName(HtmlTextWriterTag tag)
        {
            // Unknown maps to an empty name, and tags not listed fall back to their lowercased
            // enum name.
            return tag switch
            {
                HtmlTextWriterTag.A => "a",
                HtmlTextWriterTag.Body => "body",
                HtmlTextWriterTag.Br => "br",
                HtmlTextWriterTag.Div => "div",
                HtmlTextWriterTag.Head => "head",
                HtmlTextWriterTag.Hr => "hr",
                HtmlTextWriterTag.Html => "html",
                HtmlTextWriterTag.Img => "img",
                HtmlTextWriterTag.Input => "input",
                HtmlTextWriterTag.Li => "li",
                HtmlTextWriterTag.Link => "link",
                HtmlTextWriterTag.Meta => "meta",
                HtmlTextWriterTag.Ol => "ol",
                HtmlTextWriterTag.P => "p",
                HtmlTextWriterTag.Script => "script",
                HtmlTextWriterTag.Span => "span",
                HtmlTextWriterTag.Style => "style",
                HtmlTextWriterTag.Table => "table",
                HtmlTextWriterTag.Tbody => "tbody",
                HtmlTextWriterTag.Td => "td",
                HtmlTextWriterTag.Th => "th",
                HtmlTextWriterTag.Thead => "thead",
                HtmlTextWriterTag.Title => "title",
                HtmlTextWriterTag.Tr => "tr",
                HtmlTextWriterTag.Ul => "ul",
                HtmlTextWriterTag.Unknown => "",
                _ => tag.ToString().ToLowerInvariant()
            };
        }

        private static string GetAttributeName(HtmlTextWriterAttribute attr)
        {
            // Unlisted attributes likewise fall back to their lowercased enum name.
            return attr switch
            {
                HtmlTextWriterAttribute.Alt => "alt",
                HtmlTextWriterAttribute.Class => "class",
                HtmlTextWriterAttribute.Height => "height",
                HtmlTextWriterAttribute.Href => "href",
                HtmlTextWriterAttribute.Id => "id",
                HtmlTextWriterAttribute.Name => "name",
                HtmlTextWriterAttribute.Src => "src",
                HtmlTextWriterAttribute.Style => "style",
                HtmlTextWriterAttribute.Title => "title",
                HtmlTextWriterAttribute.Type => "type",
                HtmlTextWriterAttribute.Value => "value",
                HtmlTextWriterAttribute.Width => "width",
                _ => attr.ToString().ToLowerInvariant()
            };
        }

        private enum TagType
        {
            Block,
            NonClosing,
            Inline
        }
    }
}
