// Stand-in for the iTextSharp PDF text-extraction calls that DocumentParser makes (PdfReader,
// PdfTextExtractor, SimpleTextExtractionStrategy). Only those members exist; they hand the real
// work on to PdfPig (NuGet). Text comes out in reading order: words are grouped into lines by
// baseline (top to bottom, left to right) and lines end with "\n", the last line of a page without.
using System;
using System.Collections.Generic;
using System.Linq;
using UglyToad.PdfPig;

namespace iTextSharp.text.pdf
{
    public class PdfReader
    {
        internal PdfDocument Document;

        public PdfReader(string filename)
        {
            Document = PdfDocument.Open(filename);
        }

        public int NumberOfPages
        {
            get { return Document.NumberOfPages; }
        }

        public void Close()
        {
            Document.Dispose();
        }
    }
}

namespace iTextSharp.text.pdf.parser
{
    public interface ITextExtractionStrategy
    {
        string GetResultantText(IEnumerable<UglyToad.PdfPig.Content.Word> words);
    }

    public class SimpleTextExtractionStrategy : ITextExtractionStrategy
    {
        public string GetResultantText(IEnumerable<UglyToad.PdfPig.Content.Word> words)
        {
            var lines = new List<List<UglyToad.PdfPig.Content.Word>>();
            foreach (var w in words.OrderByDescending(w => w.BoundingBox.Bottom).ThenBy(w => w.BoundingBox.Left))
            {
                var line = lines.LastOrDefault();
                if (line == null || Math.Abs(line[0].BoundingBox.Bottom - w.BoundingBox.Bottom) > line[0].BoundingBox.Height / 2)
                    lines.Add(line = new List<UglyToad.PdfPig.Content.Word>());
                line.Add(w);
            }
            return string.Join("\n", lines.Select(l => string.Join(" ", l.OrderBy(w => w.BoundingBox.Left).Select(w => w.Text))));
        }
    }

    public static class PdfTextExtractor
    {
        public static string GetTextFromPage(PdfReader reader, int pageNumber, ITextExtractionStrategy strategy)
        {
            return strategy.GetResultantText(reader.Document.GetPage(pageNumber).GetWords());
        }
    }
}
