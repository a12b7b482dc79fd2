/*
 * Checks the ESC printer-stream parser and the PDF converter thread against the same sample
 * stream, reading the written PDFs back with iTextSharp. PdfPages pulls the text each page shows
 * out of its content stream. This lets the tests compare page text regardless of how the parser
 * splits it into primitives.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GalbeMex.Printing;
using GalbeMex.Toolbox.Desktop.Threads;
using Xunit;

namespace GalbeMex.Tests.Printing
{
    public class PdfTests
    {
        /// <summary>
        /// "Hello" on line 1, a bold (ESC G ... ESC H) "World" on line 2, a form feed, "Page 2".
        /// </summary>
        public static readonly byte[] Esc = Encoding.ASCII.GetBytes("Hello\r\n\u001bGWorld\u001bH\r\n\fPage 2\r\n");

        /// <summary>
        /// The text that each page of the PDF shows, its characters joined.
        /// </summary>
        private static string[] PdfPages(string argFile)
        {
            // Page content is decoded with code page 1250 and the strings of every "(...) Tj"
            // operator are joined; a page with no such operator gives an empty string.
            var reader = new iTextSharp.text.pdf.PdfReader(argFile);
            return Enumerable.Range(1, reader.NumberOfPages)
                .Select(p => string.Concat(Regex.Matches(Encoding.GetEncoding(1250).GetString(reader.GetPageContent(p)), @"\((.*?)\)\s*Tj").Cast<Match>().Select(m => m.Groups[1].Value)))
                .ToArray();
        }

        [Fact]
        public void AnEscStreamBecomesTextPrimitivesAndAPdfPageForEachParsedPage()
        {
            string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            var document = new ESCDocument();
            // Parse returns the page count, and the form feed splits the stream into two pages.
            Assert.Equal(2, document.Parse(new MemoryStream(Esc), pdf));
            // 10 and 6 equal the character counts of "HelloWorld" and "Page 2".
            Assert.Equal(new[] { 10, 6 }, document.Pages.Select(p => p.Primitives.OfType<ESCDocument.TextPrimitive>().Count()));
            Assert.Equal(new[] { "HelloWorld", "Page 2" }, PdfPages(pdf));
            string page1 = Encoding.ASCII.GetString(new iTextSharp.text.pdf.PdfReader(pdf).GetPageContent(1));
            // Two distinct size-12 font selections on page 1 show that the bold span uses its own
            // font.
            Assert.Equal(2, Regex.Matches(page1, @"/F\d+ 12 Tf").Cast<Match>().Select(m => m.Value).Distinct().Count());
            File.Delete(pdf);

            // A page length of 11 lines (ESC C 0 11) does not hold over into the next parse.
            byte[] paged = Encoding.ASCII.GetBytes("\u001bC\u0000\u000bHello\r\n");
            Assert.Equal(1, document.Parse(new MemoryStream(paged), null));
            Assert.Equal(1, document.Parse(new MemoryStream(paged), null));
        }

        [Fact]
        public void TheConverterThreadConvertsAFileDroppedIntoItsFolder()
        {
            Directory.CreateDirectory(PDFConverter.Folder);
            string source = Path.Combine(PDFConverter.Folder, Guid.NewGuid() + ".prn");
            string pdf = Path.ChangeExtension(source, ".pdf");
            PDFConverter.Start();
            try
            {
                File.WriteAllBytes(source, Esc);
                // Polls up to 10 seconds for the PDF, then waits half a second more so the
                // converter can finish writing it before it is read.
                for (int i = 0; i < 100 && !File.Exists(pdf); i++) System.Threading.Thread.Sleep(100);
                System.Threading.Thread.Sleep(500);
                Assert.Equal("Page 2", PdfPages(pdf)[1]);
            }
            finally
            {
                PDFConverter.Stop();
                File.Delete(source);
                File.Delete(pdf);
            }
        }
    }
}
