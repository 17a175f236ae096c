using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using QuaviTo;
using Xunit;

public class DesignerTests
{
    static FormDesigner NewDesigner()
    {
        // A main window that never ran its constructor: Normal mode, no screen set-up.
        if (MainForm.Instance == null)
            MainForm.Instance = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
        return new FormDesigner();
    }

    static T Add<T>(ControlHostPanel page, T c, string name, string text, int x, int y) where T : Control
    {
        c.Name = name;
        c.Text = text;
        c.Location = new Point(x, y);
        page.Controls.Add(c);
        return c;
    }

    [Fact]
    public void SavedDesignLoadsWithEveryControlKind()
    {
        var page = new ControlHostPanel { Text = "Page1", BackColor = Color.Beige };
        Add(page, new HighlightLabel(), "lbl", "Title", 10, 20);
        Add(page, new IconPictureBox(), "img", "", 30, 40);
        Add(page, new FrameBorderPanel(), "frm", "", 50, 60);
        var editor = new ParameterEditor();
        editor.Title("Batch1");
        var batch = Add(page, new CommandPanel(editor, new[] { "SetText [[Name]]=1", "LOG,x" }), "bat", "", 70, 80);

        var json = JsonConvert.SerializeObject(new DTOApp(null, new[] { page }), Formatting.Indented,
            new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Serialize, PreserveReferencesHandling = PreserveReferencesHandling.All });
        var designer = NewDesigner();
        designer.LoadDesign(JsonConvert.DeserializeObject<DTOApp>(json));

        var loaded = designer.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Last().Controls.OfType<ControlHostPanel>().Single();
        Assert.Equal(Color.Beige.ToArgb(), loaded.BackColor.ToArgb());
        var label = loaded.Controls.OfType<HighlightLabel>().Single();
        Assert.Equal(new[] { "lbl", "Title" }, new[] { label.Name, label.Text });
        Assert.Equal(new Point(10, 20), label.Location);
        Assert.Equal(new Point(30, 40), loaded.Controls.OfType<IconPictureBox>().Single().Location);
        Assert.Equal("frm", loaded.Controls.OfType<FrameBorderPanel>().Single().Name);
        var loadedBatch = loaded.Controls.OfType<CommandPanel>().Single();
        Assert.Equal("bat", loadedBatch.Name);
        Assert.Equal(new[] { "SetText [[Name]]=1", "LOG,x" }, loadedBatch.commands);
    }

    [Fact]
    public void BatchMakesOneRowPerPlaceholder()
    {
        var panel = new CommandPanel(new ParameterEditor(), new[] { "Sale [[Item]];[[Price]]", "Sale [[Item]];2", "[[Ignored]] header", "Close" });
        var rows = panel.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<TextBox>().Select(t => t.Name);
        Assert.Equal(new[] { "value[[Item]]", "value[[Price]]" }, rows);
        Assert.False(new CommandPanel(new ParameterEditor(), new[] { "Close" }).HasParameters());
    }

    [Fact]
    public void GetInfoChecksTheTotalInTheLastReply()
    {
        decimal? result = null;
        BatchEditorControl.VerifyTotal("GetInfo 12.50=1", "0;12.50;3", ref result);
        Assert.Equal(12.50m, result);
        Assert.Throws<InvalidOperationException>(() => BatchEditorControl.VerifyTotal("GetInfo 12.00=1", "0;12.50", ref result));
        Assert.Equal(12.50m, result);
        Assert.Throws<FormatException>(() => BatchEditorControl.VerifyTotal("GetInfo 1=0", "E;1", ref result));
        Assert.Throws<IndexOutOfRangeException>(() => BatchEditorControl.VerifyTotal("GetInfo 1=5", "1", ref result));
    }

    [Fact]
    public void GeneratedExeCarriesLibraryAndDesignInItsTrailer()
    {
        // The test host shadow-copies assemblies, so the build output is taken from the base directory.
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuaviTo.exe");
        var copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");
        File.Copy(exe, copy);
        try
        {
            using (var plain = new TrailerFile(copy, true))
                Assert.Throws<IndexOutOfRangeException>(() => plain.ReadEmbedded(0));
            var lib = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(exe), SQ.ResourceName));
            var json = Encoding.UTF8.GetBytes("{\"DTODPanels\":[]}");
            using (var w = new TrailerFile(copy, false))
            {
                w.WriteEmbedded(lib);
                w.WriteEmbedded(json);
            }
            using (var r = new TrailerFile(copy, true))
            {
                Assert.Equal(json, r.ReadEmbedded(0));
                Assert.Equal(lib, r.ReadEmbedded(1));
            }
            Assert.Equal("QuaviTo", System.Reflection.AssemblyName.GetAssemblyName(copy).Name);
        }
        finally
        {
            File.Delete(copy);
        }
    }
}
