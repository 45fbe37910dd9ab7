/*
 * Writes a number as a right-aligned table cell, merging any caller CSS class into the alignment
 * class and copying the value's other attributes onto the tag.
 */
using System.Web.UI;

namespace MelnoVex.HtmlComponents
{
    internal class TableCellNumberItem : TableCellItemBase
    {
        private readonly DocumentDoubleValueHtml _value;

        public TableCellNumberItem(DocumentDoubleValueHtml documentDoubleValueHtml)
            : base(documentDoubleValueHtml.Attributes)
        {
            _value = documentDoubleValueHtml;
        }

        public override void Write(HtmlTextWriter writer, HtmlTextWriterTag htmlTextWriterTag)
        {
            // If "class" is missing, only the alignment class is used.
            if (_attributes.TryGetValue("class", out var cssClass))
            {
                // For example, a class of "bold" becomes "cellRightAlignment bold".
                writer.AddAttribute(HtmlTextWriterAttribute.Class, $"cellRightAlignment {cssClass}");
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "cellRightAlignment");
            }

            // The class entry is skipped because it was already merged above. All attributes must
            // be added before RenderBeginTag, which consumes them.
            foreach (var attribute in _attributes)
            {
                if (attribute.Key != "class")
                {
                    writer.AddAttribute(attribute.Key, attribute.Value);
                }
            }

            writer.RenderBeginTag(htmlTextWriterTag);
            writer.Write(HtmlWriterHelper.HtmlEncode(_value.Value));
            writer.RenderEndTag();
        }
    }
}
