// Plain stand-in for the documentation report renderer: writes the pages and rows of a documentation as text lines into a PDF (built-in Helvetica, no pictures).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZALVAREN.Documentation.Contracts;

namespace ZALVAREN.Documentation.Generator
{
    public class PdfGenerator
    {
        private const int LinesPerPage = 60;

        /// <summary>Writes the documentation to filePath as PDF; false when the file can't be written.</summary>
        public Task<bool> CreatePdfDocumentAsync(Navigation document, string filePath)
        {
            // The text and PDF are built on a pool thread, so the caller can await the result
            // instead of blocking.
            return Task.Run(() =>
            {
                var lines = new List<string>();
                // Device data rows come first and have no heading or indent; rows that are not
                // visible are left out.
                foreach (var row in document.DeviceData.Where(r => r.Visible))
                    lines.Add(Row(row));
                foreach (var page in document.Items)
                    AddPage(page, lines, 0);
                try
                {
                    File.WriteAllBytes(filePath, Write(lines));
                    return true;
                }
                catch (IOException)
                {
                    // Only an IOException turns into false.
                    return false;
                }
            });
        }

        private static void AddPage(NavPage page, List<string> lines, int depth)
        {
            // An empty line sets each chapter off from the one before it.
            lines.Add(string.Empty);
            // Headings are indented two spaces per nesting level, and the rows one level deeper.
            // Name is used only when Text is null, not when it is empty.
            lines.Add(new string(' ', depth * 2) + (page.Text ?? page.Name));
            foreach (var row in page.Items.Where(r => r.Visible))
                lines.Add(new string(' ', depth * 2 + 2) + Row(row));
            // Sub chapters are always walked, even when all of their parent's rows are hidden.
            foreach (var child in page.ChildNavPages)
                AddPage(child, lines, depth + 1);
        }

        /// <summary>
        /// The trailing space left by a null or empty Unit is trimmed, e.g. Text "Range", Value
        /// "10" gives "Range: 10".
        /// </summary>
        private static string Row(ElementResult r) => $"{r.Text}: {r.Value} {r.Unit}".TrimEnd();

        private static byte[] Write(List<string> lines)
        {
            var pages = new List<List<string>>();
            // The second condition gives one empty page when there are no lines. For example, 130
            // lines give pages of 60, 60 and 10 lines.
            for (int i = 0; i < lines.Count || pages.Count == 0; i += LinesPerPage)
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());

            // Objects: 1 catalog, 2 page tree, 3 font, then per page its page and content object.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((_, i) => $"{4 + 2 * i} 0 R")) + $"] /Count {pages.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            // Page i becomes object 4 + 2i and its content becomes object 5 + 2i, which is what
            // the Kids list above points to; with two pages that is 4, 5 and 6, 7.
            for (int i = 0; i < pages.Count; i++)
            {
                // Starts a text block with font F1 at 10 pt and a 12 pt leading, with the first
                // line at x 40, y 800. Each line is shown with Tj, and T* moves down one leading.
                var content = new StringBuilder("BT /F1 10 Tf 12 TL 40 800 Td\n");
                foreach (var line in pages[i])
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * i} 0 R >>");
                // The stream Length counts bytes, so it is taken from the Latin-1 bytes and not
                // from the string length.
                objects.Add($"<< /Length {Latin1(content.ToString()).Length} >>\nstream\n{content}\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                // Each object's byte offset is measured in the same Latin-1 bytes that are
                // returned, so the xref table matches the file.
                offsets.Add(Latin1(pdf.ToString()).Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = Latin1(pdf.ToString()).Length;
            // Entry 0 is the free head of the list with generation 65535. Each entry is a 10-digit
            // offset, a 5-digit generation and a type, ending in a space and newline so every
            // entry is 20 bytes long.
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets)
                pdf.Append(o.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Latin1(pdf.ToString());
        }

        /// <summary>
        /// Backslashes are escaped first; otherwise the backslashes added before parentheses would
        /// be doubled. A null line is written as an empty one.
        /// </summary>
        private static string Escape(string s) => (s ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");

        /// <summary>
        /// Encoding.Latin1 writes characters outside Latin-1 as '?', so every character is one byte
        /// and lengths and offsets stay byte counts.
        /// </summary>
        private static byte[] Latin1(string s) => Encoding.Latin1.GetBytes(s);
    }
}
