/*
 * Turns one document block into an HTML string. Render picks a writer by the block's runtime type.
 * Each writer builds its markup with an HtmlTextWriter over a StringWriter, or returns the LaTeX
 * helper's output, and returns the finished string. An empty string means "nothing to show", and
 * the ContentBlock path relies on that: it renders its children back through Render and drops
 * empty results. Text from the model passes through WriteLocalized, which turns each non-empty
 * piece of a LocalizedString into its own span. No state is kept between calls. Within each
 * writer, AddAttribute calls must come before the RenderBeginTag they belong to, because
 * HtmlTextWriter applies queued attributes to the next opened tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using MelnoVex.Model;
using MelnoVex.Model.Blocks;

namespace MelnoVex.Render
{
    /// <summary>
    /// Renders a single <see cref="IDocumentBlock"/> to HTML. Stateless. The dispatch is a single exhaustive
    /// type-switch; adding a block kind means adding a <c>case</c> and a <c>RenderX</c> method here (the record
    /// carries its own content, so dispatch is purely type-based).
    ///
    /// Every string is a <see cref="LocalizedString"/>; text is emitted through <see cref="WriteLocalized"/> (a
    /// <c>dt-k</c> span for a translation key, a <c>dt-s</c> span for a literal). Number cells carry
    /// <c>dt-v</c>, <c>dt-u</c> and <c>dt-t</c> attributes.
    /// </summary>
    public static class BlockHtmlRenderer
    {
        /// <summary>
        /// Renders the block to an HTML string. Any exception produced by a specialized writer
        /// (e.g. the localizer throwing on a missing key) propagates to the caller.
        /// </summary>
        public static string Render(IDocumentBlock block)
        {
            // A null block yields an empty string rather than an exception, so a null child inside
            // a ContentBlock is treated the same as a block that renders nothing.
            if (block == null)
            {
                return string.Empty;
            }

            // The match is on the runtime type, not on Kind. Any block type without a case here
            // reaches the default arm and throws NotSupportedException, which propagates through
            // nested ContentBlocks to the top-level caller.
            return block switch
            {
                EquationBlock eq => RenderEquation(eq),
                InequalityBlock ineq => RenderInequality(ineq),
                VariableListBlock vl => RenderVariableList(vl),
                ParagraphBlock para => RenderParagraph(para),
                ExplanationBlock expl => RenderExplanation(expl),
                PageBreakBlock => RenderPageBreak(),
                TableBlock tbl => RenderTable(tbl),
                ContentBlock cb => RenderContentBlock(cb),
                ImageBlock img => RenderImage(img),
                _ => throw new System.NotSupportedException(
                    $"BlockHtmlRenderer does not yet support block kind {block.Kind} " +
                    $"({block.GetType().Name}). Add a Render* method.")
            };
        }

        // --- LaTeX expressions (KaTeX deferred) ---

        private static string RenderEquation(EquationBlock block)
        {
            // A block without an error is inserted plainly. An erroneous body goes through the
            // coloring variant with "red". RenderInequality and RenderVariableList make the same
            // choice.
            if (!block.HasError)
            {
                return KatexHelper.InsertInside(block.LatexBody);
            }

            return KatexHelper.InsertInsideWithColors(block.LatexBody, "red");
        }

        private static string RenderInequality(InequalityBlock block)
        {
            if (!block.HasError)
            {
                return KatexHelper.InsertInside(block.LatexBody);
            }

            return KatexHelper.InsertInsideWithColors(block.LatexBody, "red");
        }

        // --- text ---

        private static string RenderParagraph(ParagraphBlock block)
        {
            // The markup is read from the StringWriter only after the using block has disposed the
            // HtmlTextWriter. A StringWriter keeps its text after being closed, so the result is
            // complete.
            var stringWriter = new StringWriter();
            using (var writer = new HtmlTextWriter(stringWriter))
            {
                // The class attribute is always written, even when CssClass is null, so the output
                // is <p class=""> in that case.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, block.CssClass ?? string.Empty);
                writer.RenderBeginTag(HtmlTextWriterTag.P);
                WriteLocalized(writer, block.Text);
                writer.RenderEndTag();
            }
            return stringWriter.ToString();
        }

        private static string RenderVariableList(VariableListBlock block)
        {
            if (!block.HasError)
            {
                return KatexHelper.InsertInside(block.LatexBody);
            }

            return KatexHelper.InsertInsideWithColors(block.LatexBody, "red");
        }

        private static string RenderExplanation(ExplanationBlock block)
        {
            var stringWriter = new StringWriter();
            using (var writer = new HtmlTextWriter(stringWriter))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, block.CssClass ?? string.Empty);
                writer.RenderBeginTag(HtmlTextWriterTag.P);
                // The symbol is converted to HTML and written as a span, followed by the fixed "
                // ... " separator. Both are emitted even when the explanation key is missing.
                string symbolHtml = DocumentValue.ConvertSymbolToHtml(block.Variable.Symbol ?? string.Empty);
                HtmlWriterHelper.WriteStringSpan(writer, symbolHtml);
                HtmlWriterHelper.WriteStringSpan(writer, " ... ");
                // The explanation is a translation key, not display text. WriteLocalized therefore
                // emits it with dt-k and resolves its visible text through the localizer.
                string explanation = block.Variable.Explanation;
                if (!string.IsNullOrEmpty(explanation))
                {
                    WriteLocalized(writer, LocalizedString.Translated(explanation));
                }
                writer.RenderEndTag();
            }
            return stringWriter.ToString();
        }

        // --- page break ---

        private static string RenderPageBreak()
        {
            var stringWriter = new StringWriter();
            using (var writer = new HtmlTextWriter(stringWriter))
            {
                // WriteBreak writes a <br /> element, which is the whole output for a page-break
                // block.
                writer.WriteBreak();
            }
            return stringWriter.ToString();
        }

        // --- table ---

        private static string RenderTable(TableBlock block)
        {
            // A table with no rows renders nothing at all: its header, explanations and notes are
            // skipped as well.
            if (block.Rows.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            // The fixed output order is main table, then explanations, then notes.
            sb.Append(RenderMainTable(block));

            if (block.Explanations.Count > 0)
            {
                // The constructor replaces a null ExplanationCssClass with "explanation", so the
                // wrapper div is left out only when a caller passes an empty string.
                // RenderExplanationsSubTable puts the same class on its inner table.
                bool wrapped = !string.IsNullOrEmpty(block.ExplanationCssClass);
                if (wrapped)
                {
                    sb.Append($"<div class=\"{block.ExplanationCssClass}\">");
                }
                sb.Append(RenderExplanationsSubTable(block));
                if (wrapped)
                {
                    sb.Append("</div>");
                }
            }

            if (block.Notes.Count > 0)
            {
                // The same rule applies to notes: a null class defaults to "note", and only an
                // empty string removes the wrapper div.
                bool wrapNotes = !string.IsNullOrEmpty(block.NotesCssClass);
                if (wrapNotes)
                {
                    sb.Append($"<div class=\"{block.NotesCssClass}\">");
                }
                sb.Append(RenderNotesSubTable(block));
                if (wrapNotes)
                {
                    sb.Append("</div>");
                }
            }

            return sb.ToString();
        }

        private static string RenderMainTable(TableBlock block)
        {
            var stringWriter = new StringWriter();
            using (var writer = new HtmlTextWriter(stringWriter))
            {
                if (!string.IsNullOrEmpty(block.CssClass))
                {
                    // Runs of spaces are collapsed, so "  a   b " becomes "a b". A class made only
                    // of spaces passes the emptiness check above and ends up as class="".
                    string normalized = string.Join(" ",
                        block.CssClass.Split(new[] { ' ' },
                            StringSplitOptions.RemoveEmptyEntries));
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, normalized);
                }

                writer.RenderBeginTag(HtmlTextWriterTag.Table);

                // A header row needs both ShowHeader and at least one column. Otherwise the table
                // has only a tbody.
                if (block.ShowHeader && block.Columns.Count > 0)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Thead);
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    foreach (var col in block.Columns)
                    {
                        RenderHeaderCell(writer, col);
                    }
                    writer.RenderEndTag(); // tr
                    writer.RenderEndTag(); // thead
                }

                writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
                // Each row gets as many td elements as it has cells. Nothing here checks that
                // count against Columns.
                foreach (var row in block.Rows)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    foreach (var cell in row.Cells)
                    {
                        RenderBodyCell(writer, cell);
                    }
                    writer.RenderEndTag(); // tr
                }
                writer.RenderEndTag(); // tbody

                writer.RenderEndTag(); // table
            }
            return stringWriter.ToString();
        }

        private static void RenderHeaderCell(HtmlTextWriter writer, TableColumnDef col)
        {
            // Every header cell is left-aligned, whatever its column kind.
            writer.AddAttribute("class", "cellLeftAlignment");
            writer.RenderBeginTag(HtmlTextWriterTag.Th);

            switch (col.Kind)
            {
                case TableColumnKind.Numeric:
                {
                    // A numeric header shows its symbol followed by the unit in brackets. For
                    // example, HtmlSymbol "d" with UnitAbbreviation "mm" gives "d [mm]". When
                    // there is no unit, only the symbol is shown.
                    string cleanSymbol = col.HtmlSymbol;
                    if (!string.IsNullOrEmpty(col.UnitAbbreviation))
                    {
                        cleanSymbol = cleanSymbol + " [" + col.UnitAbbreviation + "]";
                    }
                    HtmlWriterHelper.WriteStringSpan(writer, cleanSymbol);
                    break;
                }
                case TableColumnKind.Text:
                    // A text column prefers its optional Label when it has content, and otherwise
                    // falls back to HtmlSymbol. If neither is set, the header cell stays empty.
                    if (col.Label.HasValue && !col.Label.Value.IsEmpty)
                    {
                        WriteLocalized(writer, col.Label.Value);
                    }
                    else if (!string.IsNullOrEmpty(col.HtmlSymbol))
                    {
                        HtmlWriterHelper.WriteStringSpan(writer, col.HtmlSymbol);
                    }
                    break;
                // Picture and empty columns still produce an empty th, so the header keeps one
                // cell per column.
                case TableColumnKind.Picture:
                    break;
                case TableColumnKind.Empty:
                    break;
            }

            writer.RenderEndTag(); // th
        }

        private static void RenderBodyCell(HtmlTextWriter writer, ITableCell cell)
        {
            switch (cell)
            {
                case NumberCell num:
                {
                    // The number cell carries its raw value, unit symbol and unit name as dt-v,
                    // dt-u and dt-t. The visible text is the already formatted value,
                    // HTML-encoded. With G17, a raw 0.1 is written as "0.10000000000000001", so it
                    // parses back to the same double.
                    writer.AddAttribute("class", "cellRightAlignment convert");
                    // raw is preserved at double round-trip precision (G17)
                    writer.AddAttribute("dt-v", num.RawValue.ToString("G17", CultureInfo.InvariantCulture));
                    writer.AddAttribute("dt-u", num.UnitSymbol);
                    writer.AddAttribute("dt-t", num.UnitName);
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.Write(HtmlWriterHelper.HtmlEncode(num.FormattedValue));
                    writer.RenderEndTag();
                    break;
                }

                case TextCell text:
                    writer.AddAttribute("class", "cellLeftAlignment");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    // A text cell with an empty string renders as an empty left-aligned td.
                    if (!text.Text.IsEmpty)
                    {
                        WriteLocalized(writer, text.Text);
                    }
                    writer.RenderEndTag();
                    break;

                case PictureCell pic:
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    RenderPictureContent(writer, pic.PictureKey);
                    writer.RenderEndTag();
                    break;

                // EmptyCell and any cell type not matched above both render as an empty
                // left-aligned td. Unlike Render, this switch never throws.
                case EmptyCell:
                default:
                    writer.AddAttribute("class", "cellLeftAlignment");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.RenderEndTag();
                    break;
            }
        }

        private static void RenderPictureContent(HtmlTextWriter writer, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // A value is treated as an icon when it starts with "icon-" or is one of five bare
            // names. For example, "warning" becomes class "icon icon-warning", while "icon-foo"
            // stays "icon icon-foo". Any other value becomes an img whose src is the value itself.
            bool isIcon = value.StartsWith("icon-") || value == "error" || value == "warning"
                || value == "info" || value == "ok" || value == "question";
            if (isIcon)
            {
                string cssClass = value.StartsWith("icon-") ? value : "icon-" + value;
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "icon " + cssClass);
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.RenderEndTag();
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Src, value);
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
        }

        private static string RenderExplanationsSubTable(TableBlock block)
        {
            var stringWriter = new StringWriter();
            using (var writer = new HtmlTextWriter(stringWriter))
            {
                // The inner explanations table receives the same class as the wrapper div written
                // by RenderTable.
                if (!string.IsNullOrEmpty(block.ExplanationCssClass))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, block.ExplanationCssClass);
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
                foreach (var exp in block.Explanations)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                    // Each explanation row has two left-aligned cells: the HTML symbol, then the
                    // localized text. Either cell is left empty when its part is missing.
                    writer.AddAttribute("class", "cellLeftAlignment");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    if (!string.IsNullOrEmpty(exp.HtmlSymbol))
                    {
                        HtmlWriterHelper.WriteStringSpan(writer, exp.HtmlSymbol);
                    }
                    writer.RenderEndTag();

                    writer.AddAttribute("class", "cellLeftAlignment");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    if (!exp.Text.IsEmpty)
                    {
                        WriteLocalized(writer, exp.Text);
                    }
                    writer.RenderEndTag();

                    writer.RenderEndTag(); // tr
                }
                writer.RenderEndTag(); // tbody
                writer.RenderEndTag(); // table
            }
            return stringWriter.ToString();
        }

        private static string RenderNotesSubTable(TableBlock block)
        {
            var stringWriter = new StringWriter();
            using (var writer = new HtmlTextWriter(stringWriter))
            {
                if (!string.IsNullOrEmpty(block.NotesCssClass))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, block.NotesCssClass);
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
                foreach (var note in block.Notes)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    // Each note gets its own single-cell row. An empty note still produces a row,
                    // but with an empty cell.
                    writer.AddAttribute("class", "cellLeftAlignment");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    if (!note.IsEmpty)
                    {
                        WriteLocalized(writer, note);
                    }
                    writer.RenderEndTag();
                    writer.RenderEndTag(); // tr
                }
                writer.RenderEndTag(); // tbody
                writer.RenderEndTag(); // table
            }
            return stringWriter.ToString();
        }

        // --- image ---

        private static string RenderImage(ImageBlock block)
        {
            // inline SVG is embedded verbatim
            if (!string.IsNullOrEmpty(block.InlineSvg))
            {
                // Inline SVG takes precedence over PictureKey and is returned exactly as given,
                // with no encoding or wrapping.
                return block.InlineSvg;
            }

            // With neither SVG nor key, the result is empty, so a ContentBlock side holding only
            // such an image counts as empty.
            if (string.IsNullOrEmpty(block.PictureKey))
            {
                return string.Empty;
            }

            var stringWriter = new StringWriter();
            using (var writer = new HtmlTextWriter(stringWriter))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Src, block.PictureKey);
                if (!string.IsNullOrEmpty(block.Alt))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Alt, block.Alt);
                }
                // A zero size leaves the attribute out and lets the image size itself. Any
                // non-zero value, including a negative one, is written.
                if (block.Width != 0)
                {
                    // Width and Height are doubles, formatted culture-invariant like dt-v, so a
                    // fractional size always has a dot decimal separator.
                    writer.AddAttribute(HtmlTextWriterAttribute.Width, block.Width.ToString(CultureInfo.InvariantCulture));
                }
                if (block.Height != 0)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Height, block.Height.ToString(CultureInfo.InvariantCulture));
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
            return stringWriter.ToString();
        }

        // --- ContentBlock composition ---

        private static string RenderContentBlock(ContentBlock block)
        {
            // Render each side. Nested ContentBlock children recurse through Render,
            // so a child with non-empty content stays visible.
            var leftBodyItems = RenderChildrenNonEmpty(block.Left);
            var rightBodyItems = RenderChildrenNonEmpty(block.Right);
            var leftHeaderItems = RenderChildrenNonEmpty(block.LeftHeader);
            var rightHeaderItems = RenderChildrenNonEmpty(block.RightHeader);

            // Only the body lists decide whether a side counts as present. A side with header
            // items but no body is treated as empty, and its header is dropped.
            bool leftHasContent = leftBodyItems.Count > 0;
            bool rightHasContent = rightBodyItems.Count > 0;

            // When both bodies are empty, the whole block renders nothing, even if it has headers.
            if (!leftHasContent && !rightHasContent)
            {
                return string.Empty;
            }

            // A null Config falls back to ContentBlockConfig.MediumImage for the widths and
            // container style.
            var config = block.Config ?? ContentBlockConfig.MediumImage;
            var stringWriter = new StringWriter();
            using (var writer = new HtmlTextWriter(stringWriter))
            {
                if (leftHasContent && rightHasContent)
                {
                    // The container div is opened by RenderContentBlockContainer but closed here,
                    // after both columns. The two calls must stay paired around the columns.
                    RenderContentBlockContainer(writer, config);
                    RenderContentBlockColumn(writer, leftHeaderItems, leftBodyItems, "content-block-left", config.LeftWidth);
                    RenderContentBlockColumn(writer, rightHeaderItems, rightBodyItems, "content-block-right", config.RightWidth);
                    writer.RenderEndTag(); // div.content-block
                }
                else if (rightHasContent)
                {
                    // Right side only: wrapped in a full-width column without a width style.
                    RenderContentBlockColumn(writer, rightHeaderItems, rightBodyItems,
                        "content-block-full", null);
                }
                else
                {
                    // With content only on the left, a null class makes RenderContentBlockColumn
                    // write no wrapper div. The left items are emitted directly into the output,
                    // with no width style.
                    RenderContentBlockColumn(writer, leftHeaderItems, leftBodyItems, null, null);
                }
            }
            return stringWriter.ToString();
        }

        private static List<string> RenderChildrenNonEmpty(IReadOnlyList<IDocumentBlock> blocks)
        {
            var result = new List<string>();
            if (blocks == null)
            {
                return result;
            }

            foreach (var child in blocks)
            {
                // Null children are skipped, and children whose HTML is empty are dropped below.
                // The returned count is therefore the number of children that actually produced
                // output.
                if (child == null)
                {
                    continue;
                }

                // Nested ContentBlock nodes recurse through RenderContentBlock, so a child that produces
                // output (one-sided or two-sided) is preserved correctly.
                string html = Render(child);
                if (!string.IsNullOrEmpty(html))
                {
                    result.Add(html);
                }
            }
            return result;
        }

        private static void RenderContentBlockContainer(HtmlTextWriter writer, ContentBlockConfig config)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "content-block");
            // The style attribute is written only when the configuration produces a non-empty
            // style string.
            string style = config.BuildContainerStyle();
            if (!string.IsNullOrEmpty(style))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Style, style);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
        }

        private static void RenderContentBlockColumn(
            HtmlTextWriter writer,
            List<string> headerItems,
            List<string> contentItems,
            string cssClass,
            string width)
        {
            // A null or empty cssClass means no wrapper div and no width style. The items are then
            // written bare.
            bool wrapped = !string.IsNullOrEmpty(cssClass);
            if (wrapped)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
                string style = ContentBlockConfig.BuildItemStyle(width);
                if (!string.IsNullOrEmpty(style))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Style, style);
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
            }

            // Header items are written before body items. Both are already finished HTML, so they
            // are written raw, not encoded.
            foreach (string item in headerItems)
            {
                writer.Write(item);
            }
            foreach (string item in contentItems)
            {
                writer.Write(item);
            }

            if (wrapped)
            {
                writer.RenderEndTag();
            }
        }

        // --- localized text emission (shared by every writer above) ---

        private static void WriteLocalized(HtmlTextWriter writer, LocalizedString text)
        {
            // An empty string produces no span at all, so callers may pass empty values without
            // checking first.
            if (text.IsEmpty)
            {
                return;
            }

            // Composite strings are flattened when they are joined with +, so each part here is a
            // literal or a key. Each part becomes its own span. For example, Translated("k") + "
            // mm" yields a dt-k span for "k" and a dt-s span for " mm".
            if (text.IsComposite)
            {
                // emit each part
                foreach (var part in text.Parts)
                {
                    WriteLocalized(writer, part);
                }
                return;
            }

            // The span carries either the translation key (dt-k) or the literal text (dt-s). Its
            // visible content is Value, which for a key is resolved through the localizer, so a
            // failing lookup throws from here.
            writer.AddAttribute("class", "convert");
            if (text.IsTranslatable)
            {
                writer.AddAttribute("dt-k", text.TranslationKey);
            }
            else
            {
                writer.AddAttribute("dt-s", text.Value);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(HtmlWriterHelper.HtmlEncode(text.Value));
            writer.RenderEndTag();
        }
    }
}
