using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

// The manuals in Data/ are made by Data/make_manuals.py; hidden markers in them are tokens ("S" + id).
[Collection("MainForm")]
public class PdfParserTests
{
    static string T(int id) { return "S" + id; }
    static readonly string Pfx = T(1106195088);

    static DocumentParser Parse(string file)
    {
        MainForm.Instance = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
        Palette.OutputPath = Path.GetTempPath();
        ItemRegistry.Registry.Clear();
        var parser = new DocumentParser();
        parser.ExtractPdfText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", file));
        parser.CleanExtractedText();
        parser.ParseEntries();
        return parser;
    }

    [Fact]
    public void ManualBecomesGroupsCommandsParametersAndReplyFields()
    {
        var parser = Parse("manual.pdf");
        // A second PDF on the same parser starts afresh.
        parser.ExtractPdfText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "manual.pdf"));
        Assert.Equal(1, parser.RawText.Split(new[] { "Pagina 1 van 1" }, StringSplitOptions.None).Length - 1);

        Assert.Equal(new[] { "**RECEIPTS**", "**INFO**" }, ItemRegistry.Registry.Select(g => g.Name()));
        Assert.Equal("Receipt commands", ItemRegistry.Registry[0].Title());
        var open = ItemRegistry.Registry[0].Items[0];
        Assert.Equal(new byte[] { 0x30, 0x38 }, ItemRegistry.Registry[0].Items.Select(c => c.Kind()));
        Assert.Equal(new byte[] { 0x3E, 0x48 }, ItemRegistry.Registry[1].Items.Select(c => c.Kind()));
        Assert.Equal("30* Open receipt", open.Title().Trim());
        Assert.Equal("OPEN", open.Unit());
        Assert.Equal("5", open.MinValue());

        // Parameters: a text of fixed length with its caption, and an option list.
        Assert.Equal(new[] { Pfx + "OpNum", Pfx + "Mode" }, open.items.Select(p => p.GetTag()));
        Assert.Equal(2, open.items[0].GetMaximum());
        Assert.Equal("Operator", open.items[0].GetCaption());
        Assert.Equal(ValueFormat.Option, open.items[1].GetKind());
        Assert.Equal(new[] { "Fiscal", "Service" }, open.items[1].Options.Select(o => o.ToString()));

        // Reply fields: a text and a decimal of precision 2 and width 10.
        Assert.Equal(new[] { Pfx + "RecNum", Pfx + "Total" }, open.subItems.Select(f => f.GetSourceText()));
        Assert.Equal(LegacyValueFormat.Decimal, open.subItems[1].GetParameterKind());
        Assert.Equal(10, open.subItems[1].GetWidth());
        Assert.Equal(2, open.subItems[1].GetPrecision());

        // Date patterns of the manual become .NET patterns, minutes after the month.
        var setDate = ItemRegistry.Registry[1].Items[1];
        Assert.Equal(ValueFormat.DateTime, setDate.items[0].GetKind());
        Assert.Equal("dd-MM-yy HH:mm", setDate.items[0].GetSuffix());
        Assert.Equal("dd-MM-yyyy HH:mm", ItemRegistry.Registry[1].Items[0].subItems[0].GetDateFormat());
    }

    [Fact]
    public void FaultyEntriesAreRecordedAndParsingGoesOn()
    {
        Parse("malformed.pdf");
        var bad = ItemRegistry.Registry.Single().Items.Single();
        Assert.Contains("Не является функциональным объектом", bad.ErrorLog());
        var name = bad.items.Single();
        Assert.True(name.HasError());
        Assert.Equal(6, name.GetMaximum());
        Assert.Contains(T(1106195232) + Pfx + "Name", bad.ErrorLog());
    }

    [Fact]
    public void TextWithoutTheManualsMarkersIsRejected()
    {
        var parser = new DocumentParser { RawText = "An unrelated document" };
        Assert.Throws<ArgumentOutOfRangeException>(() => parser.CleanExtractedText());
    }

    [Fact]
    public void RevisionStampsFromLaterYearsAreRead()
    {
        DocumentParser.LastPath = "/data/manual,EN,2512311200].pdf";
        string code;
        Assert.Equal(2512311200L, DocumentParser.ParseRevision(out code));
        Assert.Equal("EN", code);
    }
}
