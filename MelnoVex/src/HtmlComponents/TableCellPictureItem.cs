/*
 * Writes a table cell that holds either an icon div or an image; an empty value leaves the cell
 * empty.
 */
using System;
using System.Web.UI;
using MelnoVex.Interfaces;

namespace MelnoVex.HtmlComponents
{
    public class TableCellPictureItem : TableCellItemBase
    {
        string Value { get; set; }

        /// <summary>
        /// No attributes are taken, so the base dictionary starts empty.
        /// </summary>
        public TableCellPictureItem(string value):base(null)
        {
            Value = value;
        }

        public override void Write(HtmlTextWriter writer, HtmlTextWriterTag htmlTextWriterTag)
        {
            writer.RenderBeginTag(htmlTextWriterTag);

            if (!string.IsNullOrEmpty(Value))
            {
                // Values starting with "icon-" are used as the class unchanged, and the five bare
                // names get the prefix, so "warning" gives "icon icon-warning". Anything else is
                // treated as an image source.
                if (Value.StartsWith("icon-") || Value == "error" || Value == "warning" || Value == "info" || Value == "ok" || Value == "question")
                {
                    string iconClass = Value.StartsWith("icon-") ? Value : "icon-" + Value;
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, $"icon {iconClass}");
                    writer.RenderBeginTag(HtmlTextWriterTag.Div);
                    writer.RenderEndTag();
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, Value);
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                }
            }

            writer.RenderEndTag();
        }
    }
}
