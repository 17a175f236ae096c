using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using QuaviTo;
using QuaviTo.Properties;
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
        MainForm.Instance = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
        ItemRegistry.Registry.Clear();
        var parser = new DocumentParser { RawText = "An unrelated document" };
        parser.CleanExtractedText();
        parser.ParseEntries();
        Assert.Empty(ItemRegistry.Registry);
    }

    [Fact]
    public void ManualWithoutItsEndMarkerIsStillParsed()
    {
        var parser = Parse("manual.pdf");
        parser.RawText = parser.RawText.Substring(0, parser.RawText.IndexOf("ECLI:NL"));
        ItemRegistry.Registry.Clear();
        parser.CleanExtractedText();
        parser.ParseEntries();
        Assert.Equal(new[] { "**RECEIPTS**", "**INFO**" }, ItemRegistry.Registry.Select(g => g.Name()));
    }

    [Fact]
    public void TimeOfDayPatternsKeepTheirMinutes()
    {
        string dt = T(1106193372), piece = T(1106195302);
        var editor = new ParameterEditor();
        editor.HelpText(piece + Pfx + "Clock" + dt + "hh:mm:SS" + dt);
        editor.Notes(string.Empty);
        editor.Category(piece + Pfx + "Clock" + dt + "hh:mm" + dt);
        UsageParser.ParseDefinitions(editor);
        Exporter.ParseLines(editor);
        Assert.Equal("HH:mm:ss", editor.items[0].GetSuffix());
        Assert.Equal("HH:mm", editor.subItems[0].GetDateFormat());
    }

    [Fact]
    public void PolishAndDanishManualsGetTheirCodePages()
    {
        var parser = new DocumentParser();
        Assert.Equal(1250, parser.DetectEncoding(new FileInfo("manual_PL_" + T(-408504878))).CodePage);
        Assert.Equal(1252, parser.DetectEncoding(new FileInfo("manual_DA_" + T(-408504878))).CodePage);
    }

    [Fact]
    public void RevisionStampsFromLaterYearsAreRead()
    {
        DocumentParser.LastPath = "/data/manual,EN,2512311200].pdf";
        string code;
        Assert.Equal(2512311200L, DocumentParser.ParseRevision(out code));
        Assert.Equal("EN", code);
    }

    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static void Call(object o, string name)
    {
        o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, null });
    }

    /// <summary>The data folder holds both manuals (the manual first) under the PDF ending's token; no current PDF is set.</summary>
    static string DataFolder(out string before)
    {
        before = Palette.AssemblyDataPath;
        var dir = Path.Combine(Path.GetTempPath(), "pdflib-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (var f in new[] { "manual", "malformed" })
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", f + ".pdf"), Path.Combine(dir, (f == "manual" ? "a" : "b") + "_EN_" + T(-408504878)));
        Palette.AssemblyDataPath = dir;
        Palette.OutputPath = Path.GetTempPath();
        Settings.Default.pdf_curr = string.Empty;
        return dir;
    }

    [Fact]
    public void MainWindowShowsTheManualAsATreeAndStepsBack()
    {
        string before;
        DataFolder(out before);
        try
        {
            using (var form = new MainForm())
            {
                form.Show();
                var tree = Field<TreeView>(form, "treeview_modules");
                Assert.Equal(new[] { "RECEIPTS", "INFO" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "30* Open receipt", "38* Close receipt" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                var open = tree.Nodes[0].Nodes[0];
                tree.SelectedNode = open;
                Assert.Same(((ParameterEditor)open.Tag).commandHandler, Field<Panel>(form, "panel_command").Controls[0]);
                tree.SelectedNode = tree.Nodes[1];
                form.NavigateBack();
                Assert.Same(open, tree.SelectedNode);
                form.NavigateForward();
                Assert.Same(tree.Nodes[1], tree.SelectedNode);
            }
        }
        finally
        {
            Palette.AssemblyDataPath = before;
        }
    }

    [Fact]
    public void PdfLibraryListsOpensAndDeletesFiles()
    {
        string before;
        var dir = DataFolder(out before);
        try
        {
            using (var form = new MainForm())
            {
                var library = Field<PdfFileBrowser>(form, "pdfFileBrowser");
                library.LoadEntries();
                var list = Field<BindingSource>(library, "bindingSource");
                Assert.Equal(new[] { "a_EN_" + T(-408504878), "b_EN_" + T(-408504878) }, list.Cast<PdfEntry>().Select(e => e.FilePath).OrderBy(n => n));
                list.Position = list.IndexOf(list.Cast<PdfEntry>().Single(e => e.FilePath.StartsWith("b")));
                Call(library, "DataGridView1_CellContentDoubleClick");
                Assert.Equal(Path.Combine(dir, "b_EN_" + T(-408504878)), Settings.Default.pdf_curr);
                Assert.Equal("BROKEN", Field<TreeView>(form, "treeview_modules").Nodes[0].Text);
                Call(library, "TsbDel_Click");
                Assert.False(File.Exists(Settings.Default.pdf_curr));
                Assert.Single(list.Cast<PdfEntry>());
            }
        }
        finally
        {
            Palette.AssemblyDataPath = before;
            Settings.Default.pdf_curr = string.Empty;
            Settings.Default.Save();
        }
    }
}
