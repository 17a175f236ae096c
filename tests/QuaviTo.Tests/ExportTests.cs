using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Linq;
using Stubs;
using Xunit;

// Element and file names of the pages are hidden strings, so they are their tokens ("S" + id).
[Collection("MainForm")]
public class ExportTests
{
    static string T(int id) { return "S" + id; }

    static ParameterEditor Editor(ItemRegistry reg, byte kind, string title, string unit, string def, params UsageParser[] items)
    {
        var w = new ParameterEditor();
        w.Kind(kind); w.Title(title); w.Unit(unit); w.DefaultValue(def); w.MinValue("1"); w.HelpText("help"); w.Category("cat");
        w.items.AddRange(items);
        w.Section(reg);
        reg.Items.Add(w);
        return w;
    }

    static UsageParser Option(string tag, string desc, params string[] keyLabel)
    {
        var p = new UsageParser();
        p.SetTag(tag); p.SetFormat(desc); p.SetKind(ValueFormat.Option);
        for (int i = 0; i < keyLabel.Length; i += 2)
            p.Options.Add(PairFactory.CreatePair(keyLabel[i], keyLabel[i + 1]));
        return p;
    }

    static string UseTempOutput()
    {
        var dir = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Palette.OutputPath = dir;
        return dir;
    }

    [Fact]
    public void ExportFromMainWindowWritesPagesListAndReport()
    {
        var dir = UseTempOutput();
        var reg = new ItemRegistry();
        reg.Name("GROUP"); reg.Title("Group title");
        var w = Editor(reg, 0x21, "Open receipt", "OPEN", "OPEN s", Option("Mode", "mode of the receipt", "0", "Fiscal", "1", "Service"));
        var reply = new Exporter();
        reply.SetSourceText("Total"); reply.SetParameterKind(LegacyValueFormat.Decimal);
        w.subItems.Add(reply);

        using (var form = new MainForm())
        {
            ItemRegistry.Registry = new List<ItemRegistry> { reg };
            DocumentParser.LastPath = Path.Combine(dir, "proto,EN,2101011200].pdf");
            PageExporter.Export();
            var report = Path.Combine(dir, ExportBuilder.ReportFileName);
            var sw = Stopwatch.StartNew();
            while (!File.Exists(report) && sw.ElapsedMilliseconds < 20000)
                Application.DoEvents();
            Assert.True(File.Exists(report));
        }

        // Primary page (prefixed name) carries kind and description; the secondary one does not.
        var primary = XElement.Load(Path.Combine(dir, T(1106210452) + "OPEN" + T(1106194910)));
        var secondary = XElement.Load(Path.Combine(dir, "OPEN" + T(1106194910)));
        Assert.Equal(T(1106183522), secondary.Name.LocalName);
        Assert.Equal("OPEN", (string)secondary.Attribute(T(1106182393)));
        Assert.NotNull(primary.Attribute(T(1106210544)));
        Assert.Null(secondary.Attribute(T(1106210544)));
        var arg = secondary.Descendants("Arg").Single();
        Assert.Equal("Mode", (string)arg.Attribute("Name"));
        Assert.Equal(new[] { "Fiscal", "Service" }, arg.Elements("Option").Select(o => o.Value));
        Assert.Equal("Total", (string)secondary.Descendants("RES").Single().Attribute("Name"));
        Assert.NotNull(primary.Descendants("Desc").FirstOrDefault());
        Assert.Empty(secondary.Descendants("Desc"));

        // Documents list points at the secondary page; the encoding page holds the revision.
        var list = XElement.Load(Path.Combine(dir, T(1106210415)));
        Assert.Equal("OPEN" + T(1106194910), (string)list.Descendants().Single(e => e.Attribute(T(1106213286)) != null).Attribute(T(1106213286)));
        Assert.Equal("2101011200", XElement.Load(Path.Combine(dir, T(1106210284))).Element(T(1106210251)).Value);
    }

    [Fact]
    public void ReportFindsClashingNamesAcrossDocuments()
    {
        UseTempOutput();
        MainForm.Instance = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
        MainForm.Instance.documentParser = new DocumentParser();
        var a = new ItemRegistry(); a.Name("A"); a.Title("first");
        var b = new ItemRegistry(); b.Name("B"); b.Title("second");
        // Same default before the separator: duplicate names.
        Editor(a, 0x30, "Print text", "PT", "PT" + T(1106193171) + "x", Option("Font", "font of the text", "0", "Normal", "1", "Bold"));
        // Same option labels under other keys: a mixed-kind clash.
        Editor(b, 0x31, "Print bar", "PB", "PT" + T(1106193171) + "y", Option("Font", "font of the text", "1", "Normal", "2", "Bold"));
        ItemRegistry.Registry = new List<ItemRegistry> { a, b };

        var report = PageExporter.BuildValidationReport();

        Assert.Contains(T(1106206727) + "PT" + T(1106206761), report);
        Assert.Contains("Print text" + T(1106206803) + "Print bar", report);
        Assert.Contains(T(1106213698), report);
        Assert.DoesNotContain(T(1106213832), report);
    }

    [Fact]
    public void ReportListsLookAlikeOptionsButNotConsistentOnes()
    {
        MainForm.Instance = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
        MainForm.Instance.documentParser = new DocumentParser();
        var a = new ItemRegistry(); a.Name("A"); a.Title("first");
        // Same keys and labels, same description: covered, nothing to report.
        Editor(a, 0x30, "One", "O1", "O1", Option("Mode", "mode", "0", "Off", "1", "On"));
        Editor(a, 0x31, "Two", "O2", "O2", Option("Mode", "mode", "0", "Off", "1", "On"));
        ItemRegistry.Registry = new List<ItemRegistry> { a };
        Assert.Equal(string.Empty, PageExporter.BuildValidationReport());

        // Same description, labels that differ in one word only: look-alike values.
        Editor(a, 0x32, "Three", "O3", "O3", Option("Mode", "mode", "0", "Off", "1", "Onn"));
        var report = PageExporter.BuildValidationReport();
        Assert.Contains(T(1106213412), report);
    }

    [Fact]
    public void ResourceIsAddedToAnAssemblyInPlace()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".exe");
        File.Copy(typeof(FakePrinter).Assembly.Location, path);
        try
        {
            QuaviTo.CSer.AddResource(path, "added", new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, QuaviTo.CSer.GetResource(path, "added").ToArray());
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void IdleTimerClosesTheKeptPortOnlyAfterAnIdleInterval()
    {
        using (var form = new MainForm())
        {
            Control C(string name) { return form.Controls.Find(name, true)[0]; }
            ((RadioButton)C("tcpip")).Checked = true;
            ((CheckBox)C("keepOpen_checkBox")).Checked = true;
            C("tcp_log_in").Text = "127.0.0.1";
            C("tcp_port").Text = new FakePrinter().ListenTcp(0).ToString();
            var printer = CommandRunner.Connect((s, p) => { });
            try
            {
                form.startTime = DateTime.Now;
                form.RefreshTimer_Tick(null, EventArgs.Empty);
                Assert.True(printer.Port.IsOpen);
                form.startTime = DateTime.Now.AddSeconds(-11);
                form.RefreshTimer_Tick(null, EventArgs.Empty);
                Assert.False(printer.Port.IsOpen);
            }
            finally { printer.Dispose(); }
        }
    }
}
