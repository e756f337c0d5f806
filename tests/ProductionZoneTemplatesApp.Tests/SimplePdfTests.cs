/*
 * Writes a 60-line text PDF with SimplePdf and checks, on its ASCII text, the page count, the
 * string escaping and that each xref offset points at its object.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace ProductionZoneTemplatesApp.Tests;

public class SimplePdfTests
{
    [Fact]
    public void Text_pdf_pages_every_55_lines_escapes_text_and_points_xref_at_each_object()
    {
        // At 55 lines per page, 60 lines make 2 pages. The first line has parentheses and a
        // backslash to test escaping.
        var lines = Enumerable.Range(1, 60).Select(i => $"Linia {i}").ToList();
        lines[0] = @"Paine (alba) C:\brutarie";
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");

        SimplePdf.WriteTextPdf(path, string.Join("\r\n", lines));

        var bytes = File.ReadAllBytes(path);
        var pdf = Encoding.ASCII.GetString(bytes);
        Assert.Contains("/Count 2", pdf);
        Assert.Contains(@"(Paine \(alba\) C:\\brutarie) Tj", pdf);
        Assert.Contains("(Linia 60) Tj", pdf);

        // startxref gives the byte offset of the xref table, and every entry n must point at the
        // text "n 0 obj". That works as offsets into the string only because ASCII maps one byte
        // to one character.
        var startXref = int.Parse(Regex.Match(pdf, @"startxref\s+(\d+)").Groups[1].Value);
        var xref = pdf[startXref..];
        Assert.StartsWith("xref", xref);
        var offsets = Regex.Matches(xref, @"^(\d{10}) 00000 n", RegexOptions.Multiline);
        Assert.Equal(7, offsets.Count); // catalog, pagini, 2 pagini, font, 2 conținuturi
        for (int n = 1; n <= offsets.Count; n++)
        {
            var at = int.Parse(offsets[n - 1].Groups[1].Value);
            Assert.StartsWith($"{n} 0 obj", pdf[at..]);
        }
    }
}
