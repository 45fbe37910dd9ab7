/*
 * Holds a localized string, optionally with a label, as a document value and renders it as HTML.
 * WriteContent opens an element carrying a left-alignment class, then WriteLocalized walks the
 * string, flattening composite strings into spans that carry either a translation key or the
 * literal text. Symbol and HtmlSymbol expose the label.
 */
using System.Collections.Generic;
using System.Web.UI;
using MelnoVex.Model;

namespace MelnoVex
{
    public class DocumentStringValue : IDocumentValue
    {
        private readonly LocalizedString _value;
        private readonly bool _hasValue;
        private readonly string _label;
        private readonly EPresentedStrings _ePresentedStrings;

        /// <summary>
        /// This constructor leaves _hasValue false and _label null, so Value returns an empty
        /// string and WriteContent emits only the opening and closing tag.
        /// </summary>
        public DocumentStringValue() { }

        public DocumentStringValue(LocalizedString value)
        {
            _value = value;
            _hasValue = true;
        }

        public DocumentStringValue(string label, LocalizedString value, EPresentedStrings ePresentedStrings)
        {
            _label = label;
            _ePresentedStrings = ePresentedStrings;
            _value = value;
            _hasValue = true;
        }

        public DocumentStringValue(string label, LocalizedString value)
        {
            _label = label;
            _value = value;
            _hasValue = true;
        }
        
        /// <summary>
        /// Only the label's Value text is kept, not the LocalizedString itself.
        /// </summary>
        public DocumentStringValue(LocalizedString label, LocalizedString value)
        {
            _label = label.Value;
            _value = value;
            _hasValue = true;
        }

        /// <summary>
        /// Takes the header's text as the label and passes it to the string-label constructor.
        /// </summary>
        public static DocumentStringValue WithLabel(LocalizedString header, LocalizedString value)
        {
            return new DocumentStringValue(header.Value, value);
        }

        public string Value
        {
            get
            {
                // A supplied value takes precedence, and the label is only a fallback when no
                // value was given.
                if (_hasValue)
                    return _value.Value;
                if (!string.IsNullOrEmpty(_label))
                    return _label;
                return string.Empty;
            }
        }

        public void WriteContent(HtmlTextWriter writer, HtmlTextWriterTag htmlTextWriterTag)
        {
            // The class attribute must be added before RenderBeginTag, because HtmlTextWriter
            // attaches pending attributes to the next tag it opens.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "cellLeftAlignment");
            writer.RenderBeginTag(htmlTextWriterTag);
            if (_hasValue)
            {
                WriteLocalized(writer, _value);
            }
            else if (!string.IsNullOrEmpty(_label))
            {
                HtmlWriterHelper.RenderPresentedString(writer, _label, string.Empty, null, _ePresentedStrings);
            }
            writer.RenderEndTag();
        }

        private static void WriteLocalized(HtmlTextWriter writer, LocalizedString text)
        {
            // A composite string gets no span of its own. Each part is written recursively, so a
            // composite of two plain parts yields two sibling spans.
            if (text.IsComposite)
            {
                foreach (var part in text.Parts)
                    WriteLocalized(writer, part);
                return;
            }

            writer.AddAttribute("class", "convert");
            // Translatable text carries its key in dt-k, and other text carries its literal value
            // in dt-s. In both cases the visible content is the HTML-encoded Value.
            if (text.IsTranslatable)
                writer.AddAttribute("dt-k", text.TranslationKey);
            else
                writer.AddAttribute("dt-s", text.Value);

            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(HtmlWriterHelper.HtmlEncode(text.Value));
            writer.RenderEndTag();
        }

        public string Symbol
        {
            // A null label becomes an empty string.
            get { return _label ?? string.Empty; }
        }

        public string HtmlSymbol
        {
            get { return DocumentValue.ConvertSymbolToHtml(_label ?? string.Empty); }
        }

        public LocalizedString LocalizedString
        {
            get { return _value; }
        }

        public bool HasLocalizedString
        {
            get { return _hasValue; }
        }

        public Dictionary<string, string> Attributes
        {
            // A new empty dictionary is built on each call, so added entries are not kept.
            get { return new Dictionary<string, string>(); }
        }
    }
}
