/*
 * Base for table cell items that write themselves into an HtmlTextWriter under a caller-chosen
 * tag, holding an attribute dictionary.
 */
using System.Collections.Generic;
using System.Web.UI;
using MelnoVex.Interfaces;

namespace MelnoVex.HtmlComponents
{
    public abstract class TableCellItemBase
    {
        protected readonly Dictionary<string, string> _attributes;

        public abstract void Write(HtmlTextWriter writer, HtmlTextWriterTag htmlTextWriterTag);

        protected TableCellItemBase()
        {
            _attributes = new Dictionary<string, string>();
        }

        protected TableCellItemBase(Dictionary<string, string> attributes)
        {
            // A null dictionary is replaced by an empty one, so _attributes is never null.
            _attributes = attributes ?? new Dictionary<string, string>();
        }
    }
}
