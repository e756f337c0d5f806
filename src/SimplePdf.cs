/*
 * Writes plain text as a multi-page PDF 1.4 file that uses the built-in Courier font. WriteTextPdf
 * splits the text into lines and groups them into pages of 55. BuildPageContent turns each group
 * into a text-drawing stream. WriteTextPdf then writes every object in numbering order and records
 * each byte offset for the cross-reference table.
 */
using System.IO;
using System.Text;

namespace ProductionZoneTemplatesApp;

public static class SimplePdf
{
    // Very small PDF writer (no deps).
    public static void WriteTextPdf(string path, string text)
    {
        var rawLines = (text ?? string.Empty)
            .Replace("\r\n", "\n")
            .Replace("\r", "\n")
            .Split('\n');

        var pages = new List<string>();
        const int maxLinesPerPage = 55;
        for (int i = 0; i < rawLines.Length; i += maxLinesPerPage)
        {
            var chunk = new ArraySegment<string>(rawLines, i, Math.Min(maxLinesPerPage, rawLines.Length - i));
            pages.Add(BuildPageContent(chunk));
        }
        if (pages.Count == 0) pages.Add(BuildPageContent(ArraySegment<string>.Empty));

        // Object numbering
        int pageCount = pages.Count;
        // For 2 pages, the page objects are 3 and 4, the font is 5, the content streams are 6 and
        // 7, and the total is 7.
        int firstPageObj = 3; // 3..3+pageCount-1 => page objects, +pageCount => font
        int fontObjNum = firstPageObj + pageCount;
        int firstContentObj = fontObjNum + 1;
        int total = 2 + pageCount + 1 + pageCount; // catalog + pages + page objs + font + contents

        var offsets = new long[total + 1];

        using var fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        using var sw = new StreamWriter(fs, Encoding.ASCII);
        // AutoFlush keeps fs.Position in step with the text written, which the recorded offsets
        // depend on.
        sw.AutoFlush = true;

        sw.WriteLine("%PDF-1.4");

        // 1: Catalog
        offsets[1] = fs.Position;
        sw.WriteLine("1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj");

        // 2: Pages
        offsets[2] = fs.Position;
        var kids = new StringBuilder();
        kids.Append("[ ");
        for (int i = 0; i < pageCount; i++) kids.Append($"{firstPageObj + i} 0 R ");
        kids.Append("]");
        sw.WriteLine($"2 0 obj << /Type /Pages /Kids {kids} /Count {pageCount} >> endobj");

        // Page objects
        for (int i = 0; i < pageCount; i++)
        {
            int po = firstPageObj + i;
            int co = firstContentObj + i;
            offsets[po] = fs.Position;
            sw.WriteLine($"{po} 0 obj << /Type /Page /Parent 2 0 R " +
                         $"/MediaBox [0 0 595 842] " +
                         $"/Resources << /Font << /F1 {fontObjNum} 0 R >> >> " +
                         $"/Contents {co} 0 R >> endobj");
        }

        // Font
        offsets[fontObjNum] = fs.Position;
        sw.WriteLine($"{fontObjNum} 0 obj << /Type /Font /Subtype /Type1 /BaseFont /Courier >> endobj");

        // Content streams
        for (int i = 0; i < pageCount; i++)
        {
            int co = firstContentObj + i;
            byte[] contentBytes = Encoding.ASCII.GetBytes(pages[i]);
            offsets[co] = fs.Position;
            sw.WriteLine($"{co} 0 obj << /Length {contentBytes.Length} >> stream");
            // The stream header must reach the file before the raw content bytes are written
            // directly to the FileStream.
            sw.Flush(); // ensure bytes exist
            fs.Write(contentBytes, 0, contentBytes.Length);
            sw.WriteLine();
            sw.WriteLine("endstream endobj");
        }

        // xref
        long xrefPos = fs.Position;
        sw.WriteLine("xref");
        sw.WriteLine($"0 {total + 1}");
        // Entry 0 is the free-list head, and each later entry is the zero-padded offset recorded
        // for that object.
        sw.WriteLine("0000000000 65535 f ");
        for (int n = 1; n <= total; n++)
        {
            sw.WriteLine($"{offsets[n]:0000000000} 00000 n ");
        }

        sw.WriteLine($"trailer << /Size {total + 1} /Root 1 0 R >>");
        sw.WriteLine("startxref");
        sw.WriteLine(xrefPos);
        sw.WriteLine("%%EOF");
    }

    private static string BuildPageContent(ArraySegment<string> lines)
    {
        var sb = new StringBuilder();
        sb.AppendLine("BT");
        sb.AppendLine("/F1 10 Tf");
        // Text starts at 50,780 on the 595 by 842 point page and moves down 12 points per line, so
        // the 55th line lands at y 132.
        sb.AppendLine("50 780 Td");
        foreach (var l in lines)
        {
            var escaped = EscapePdf(l ?? string.Empty);
            sb.AppendLine($"({escaped}) Tj");
            sb.AppendLine("0 -12 Td");
        }
        sb.AppendLine("ET");
        return sb.ToString();
    }

    /// <summary>
    /// Backslashes are escaped first so the ones added before parentheses are not doubled.
    /// </summary>
    private static string EscapePdf(string s)
        => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
}
