using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using QuaviTo;
using Stubs;
using Xunit;

[Collection("MainForm")]
public class DesignerTests
{
    static FormDesigner NewDesigner()
    {
        // A main window that never ran its constructor: Normal mode, no screen set-up.
        MainForm.Instance = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
        return new FormDesigner();
    }

    /// <summary>A command of the loaded protocol with one text argument; 'X' gets the plain panel.</summary>
    static ParameterEditor Editor()
    {
        var item = new UsageParser();
        item.SetTag("Tx"); item.SetKind(ValueFormat.Text); item.SetMinimum(20);
        var editor = new ParameterEditor();
        editor.Kind((byte)'X'); editor.Unit("Cmd"); editor.items.Add(item);
        ItemRegistry.Registry = new List<ItemRegistry>();
        var group = new ItemRegistry();
        group.Name("G"); group.Items.Add(editor);
        return editor;
    }

    static Control Box(Control panel)
    {
        return panel.Controls.Find("vArt_Tx", true).Single();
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
        Add(page, Editor().CreateCommandHandler(), "cmd", "", 90, 100);

        // The page twice: one command on two pages.
        var json = JsonConvert.SerializeObject(new DTOApp(null, new[] { page, page }), Formatting.Indented,
            new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Serialize, PreserveReferencesHandling = PreserveReferencesHandling.All });
        var designer = NewDesigner();
        designer.LoadDesign(JsonConvert.DeserializeObject<DTOApp>(json));

        var pages = designer.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(t => t.Controls.OfType<ControlHostPanel>().Single()).ToArray();
        var cmds = pages.Select(p => Box(p.Controls.OfType<CommandPanel2>().Single())).ToArray();
        Assert.NotSame(cmds[0], cmds[1]);
        var loaded = pages[1];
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

    /// <summary>A designer on the designer tab of a main window in Design mode, with its start page.</summary>
    static FormDesigner DesignTabDesigner()
    {
        var form = new MainForm { Mode = RunMode.Design };
        Field<TabControl>(form, "outterTabControl").SelectedTab = Field<TabPage>(form, "tabPage_designer");
        return new FormDesigner();
    }

    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    [Fact]
    public void ArrowKeyMovesOnlyTheSelectedItem()
    {
        var designer = DesignTabDesigner();
        var page = Field<TabControl>(designer, "tabControl1").TabPages[0].Controls.OfType<ControlHostPanel>().Single();
        var labels = new[] { 10, 50 }.Select(x => Add(page, new HighlightLabel(), "l" + x, "", x, 100)).ToArray();
        labels[0].Highlighted(true);
        MainForm.IsKeyDown = true;
        typeof(FormDesigner).GetMethod("ctrl_MyMenuHandle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(designer, new object[] { null, new KeyEventArgs(Keys.Up) });
        MainForm.IsKeyDown = false;
        Assert.Equal(new[] { 60, 100 }, labels.Select(l => l.Top));
    }

    [Fact]
    public void LoadedDesignReplacesTheStartPage()
    {
        var designer = DesignTabDesigner();
        designer.LoadDesign(new DTOApp(null, new[] { new ControlHostPanel { Text = "Page1" } }));
        Assert.Equal(new[] { "Page1" }, Field<TabControl>(designer, "tabControl1").TabPages.Cast<TabPage>().Select(t => t.Text.Trim()));
    }

    [Fact]
    public void ReorderableTabControlRaisesMouseAndKeyEvents()
    {
        var tabs = new ReorderableTabControl();
        var seen = new List<string>();
        tabs.MouseDown += (o, e) => seen.Add("MouseDown");
        tabs.MouseMove += (o, e) => seen.Add("MouseMove");
        tabs.MouseUp += (o, e) => seen.Add("MouseUp");
        tabs.KeyDown += (o, e) => seen.Add("KeyDown");
        tabs.KeyUp += (o, e) => seen.Add("KeyUp");
        var mouse = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
        foreach (var raise in new object[][] { new object[] { "OnMouseDown", mouse }, new object[] { "OnMouseMove", mouse }, new object[] { "OnMouseUp", mouse },
                                                new object[] { "OnKeyDown", new KeyEventArgs(Keys.A) }, new object[] { "OnKeyUp", new KeyEventArgs(Keys.A) } })
            typeof(ReorderableTabControl).GetMethod((string)raise[0], BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tabs, new[] { raise[1] });
        Assert.Equal(new[] { "MouseDown", "MouseMove", "MouseUp", "KeyDown", "KeyUp" }, seen);
    }

    [Fact]
    public void BatchOnAPageIsSavedOnceAsABatch()
    {
        var page = new ControlHostPanel { Text = "Page1" };
        Add(page, new CommandPanel(new ParameterEditor(), new[] { "Close" }), "bat", "", 70, 80);
        var dto = new DTODPanel(page);
        Assert.Equal(new[] { 0, 1, 0 }, new[] { dto.DTOCtrlCmdBases.Count, dto.DTOCtrlCmdBathes.Count, dto.DTOControls.Count });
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
    public void BatchPausesSkipsAndChecksWithoutSendingThoseLines()
    {
        var device = new FakePrinter();
        var s = QuaviTo.Properties.Settings.Default;
        s.comport_connection = true; s.tcp_ip = "127.0.0.1"; s.tcp_port = device.ListenTcp(0); s.tcp_psw = "";
        var form = new MainForm();
        var lines = new List<string> { "O[[No]]", "SMilk;A;0.99;3", "SleepTime 50", "T", "GetInfo 2.97=0", "GetInfo 3=0", "LOG,x", "R" };
        var batch = (CommandPanel)new DTOCtrlCmdBatch { Name = "bat", Lines = lines }.Ressurect(null);
        batch.Controls.Find("value[[No]]", true).Single().Text = "7";
        batch.btn.PerformClick();
        for (var end = DateTime.Now.AddSeconds(20); form.UseWaitCursor && DateTime.Now < end; Thread.Sleep(20))
            Application.DoEvents();

        var shown = batch.Controls.Find("textBox4", true).Single().Text.Split(new[] { Palette.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(new[] { "7;1", "2.97", "2.97", "GetInfo 2.97=0 : 2.97", "GetInfo 3=0 : failed 2.97", "S1106193316;7" }, shown);
    }

    [Fact]
    public void CommandDroppedOnTwoPagesGetsTwoPanelsAndTheCommandTabKeepsItsOwn()
    {
        var editor = Editor();
        var form = new MainForm { Mode = RunMode.Design };
        var designer = new FormDesigner();
        var addPage = typeof(FormDesigner).GetMethod("addPanelTab", BindingFlags.NonPublic | BindingFlags.Instance);
        var onDrop = typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance);
        var pages = new[] { "P1", "P2" }.Select(t => (ControlHostPanel)addPage.Invoke(designer, new object[] { t })).ToArray();
        Action<ControlHostPanel> drop = p => onDrop.Invoke(p, new object[] { new DragEventArgs(new DataObject(editor), 0, 5, 5, DragDropEffects.Copy, DragDropEffects.Copy) });

        drop(pages[0]);
        form.ShowCommandPanel(editor);
        drop(pages[1]);
        var panels = pages.Select(p => p.Controls.OfType<CommandPanel2>().Single()).Concat(new[] { editor.CreateCommandHandler() }).ToArray();
        Box(panels[0]).Text = "typed";
        Assert.Equal(new[] { "typed", "", "" }, panels.Select(p => Box(p).Text));
    }

    [Fact]
    public void ExportedCopyStartsInGeneratedMode()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var cwd = Environment.CurrentDirectory;
        // The save dialog opens in the current folder with the export's own file name; its Save button is pressed.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (o, e) =>
        {
            var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
            if (dialog != null) { timer.Stop(); dialog.AcceptButton.PerformClick(); }
        };
        Environment.CurrentDirectory = dir;
        timer.Start();
        try { CSer.Save(new DTOApp(null, new[] { new ControlHostPanel { Text = "Page1" } })); }
        finally { Environment.CurrentDirectory = cwd; timer.Dispose(); }

        // The copy is started in its own domain, so its own file is the running program; a copy
        // that stops in a dialog is left behind after 30 s.
        var domain = AppDomain.CreateDomain("copy", null, AppDomain.CurrentDomain.SetupInformation);
        domain.SetData("exe", Directory.GetFiles(dir).Single());
        var start = new Thread(() => domain.DoCallBack(StartCopy)) { IsBackground = true };
        start.Start();
        Assert.True(start.Join(30000));
        Assert.Equal("Generated Page1", domain.GetData("seen"));
        AppDomain.Unload(domain);
        Directory.Delete(dir, true);
    }

    /// <summary>The copy's main window: its mode, and the pages its designer loaded when the window was shown.</summary>
    static void StartCopy()
    {
        var form = (Form)Activator.CreateInstance(Assembly.LoadFile((string)AppDomain.CurrentDomain.GetData("exe")).GetType("MainForm"));
        form.Show();
        var pages = ((TabControl)form.Controls.Find("tabControl1", true).Single()).TabPages.Cast<TabPage>().Select(t => t.Text.Trim());
        AppDomain.CurrentDomain.SetData("seen", form.GetType().GetProperty("Mode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form) + " " + string.Join(",", pages));
    }
}
