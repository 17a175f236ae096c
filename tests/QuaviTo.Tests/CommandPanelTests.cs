using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaviTo;
using Stubs;
using Xunit;

[Collection("MainForm")]
public class CommandPanelTests
{
    static UsageParser Item(ValueFormat kind, string tag, bool optional = true, string value = "")
    {
        var p = new UsageParser();
        p.SetTag(tag); p.SetKind(kind); p.SetOptional(optional); p.SetMinimum(20); p.SetRemaining(value);
        return p;
    }

    static Exporter Field(string name)
    {
        var e = new Exporter();
        e.SetSourceText(name);
        return e;
    }

    /// <summary>'X' is a code the stand-in answers with the fields it got.</summary>
    static ParameterEditor Editor(char kind, params UsageParser[] items)
    {
        var w = new ParameterEditor();
        w.Kind((byte)kind); w.Title("Cmd"); w.Unit("Cmd");
        w.items.AddRange(items);
        return w;
    }

    /// <summary>The main window pointed at a stand-in printer on 127.0.0.1, the panel's button pressed, its job waited for.</summary>
    static void Run(FakePrinter device, CtrlCmdBase panel, int waits = 500)
    {
        var s = QuaviTo.Properties.Settings.Default;
        s.comport_connection = true; s.tcp_ip = "127.0.0.1"; s.tcp_port = device.ListenTcp(0); s.tcp_psw = "";
        var form = new MainForm();
        Find<CmdButton>(panel, "b1").PerformClick();
        for (int i = 0; i < waits && form.UseWaitCursor; i++)
            Thread.Sleep(20);
        Assert.False(form.UseWaitCursor);
    }

    static T Find<T>(Control c, string name) where T : Control
    {
        return (T)c.Controls.Find(name, true).Single();
    }

    [Fact]
    public void CommandWithEveryArgumentKindShowsNamedReplyFields()
    {
        var option = Item(ValueFormat.Option, "Op");
        option.Options.Add(PairFactory.CreatePair("1", "One"));
        option.Options.Add(PairFactory.CreatePair("2", "Two"));
        var flags = Item(ValueFormat.Flags, "Fl");
        flags.ValueRanges.Add(new ValueRange(6, 1, "fixed"));
        flags.ValueRanges[0].SetNumeric(true);
        flags.ValueRanges.Add(new ValueRange(0, 0, "b0"));
        var date = Item(ValueFormat.DateTime, "Dt");
        date.SetSuffix("yyyy");
        var editor = Editor('X', Item(ValueFormat.Text, "Tx"), option, flags, date);
        editor.subItems.AddRange(new[] { Field("A"), Field("B"), Field("C"), Field("D") });
        var panel = (CommandPanel2)editor.CreateCommandHandler();

        var inputs = editor.CreateControls().Select(p => p.GetSecond()).ToArray();
        inputs[0].Text = "abc";
        ((ComboBox)inputs[1]).SelectedIndex = 1;
        inputs[2].Controls.OfType<CheckBox>().Single(c => c.Enabled).Checked = true;
        ((DatePicker)inputs[3]).Value = new DateTime(2031, 5, 6);
        Run(new FakePrinter(), panel);

        Assert.Equal(new[] { "abc", "2", "A", "2031" }, "ABCD".Select(n => Find<TextBox>(panel, "value" + n).Text));
    }

    [Fact]
    public void ArgumentsAreFormattedByTheirKind()
    {
        var option = Item(ValueFormat.Option, "Op", true);
        option.Options.Add(PairFactory.CreatePair("1", "One"));
        option.Options.Add(PairFactory.CreatePair("2", "Two"));
        var flags = Item(ValueFormat.Flags, "Fl");
        flags.ValueRanges.Add(new ValueRange(7, 1, "fixed"));
        flags.ValueRanges[0].SetNumeric(true);
        flags.ValueRanges.Add(new ValueRange(1, 0, "b1"));
        var editor = Editor('P', option, flags, Item(ValueFormat.Decimal_plus_80h, "N", true, "5"), Item(ValueFormat.Text, "T", true, "x{sp41]y"));
        var controls = editor.CreateControls();
        ((ComboBox)controls[0].GetSecond()).SelectedIndex = 1;
        controls[1].GetSecond().Controls.OfType<CheckBox>().Single(c => c.Enabled).Checked = true;

        // The option's key, the flag byte 0x82, 5 + 80h and the escaped 41h, each as one cp1252 character.
        Assert.Equal("P2;\u201A;\u2026;xAy", editor.FormatValueString());
    }

    [Fact]
    public void NoSeparatorFollowsASingletonDelimitedItem()
    {
        var fixedPart = Item(ValueFormat.Text, "F", false, "v");
        fixedPart.SetUsage("#");
        var single = Item(ValueFormat.Text, "S", true, "a");
        single.SetSingleton(true);
        Assert.Equal("P#vab", Editor('P', fixedPart, single, Item(ValueFormat.Text, "L", true, "b")).FormatValueString());
    }

    [Fact]
    public void DeviceErrorIsShown()
    {
        var device = new FakePrinter();
        device.Errors['X'] = 0x23;
        var panel = (CommandPanel2)Editor('X', Item(ValueFormat.Text, "Tx")).CreateCommandHandler();

        Run(device, panel);
        var box = Find<TextBox>(panel, "txtResponseGraph");
        Assert.Equal(new FiscalException(0x23).Message, box.Text);
        Assert.Equal(Palette.AccentColor, box.ForeColor);
    }

    [Fact]
    public void StreamThatNeverComesEndsAtTheReadTimeout()
    {
        // 'X' with no fields answers empty, so the locked command waits for a stream that never comes.
        var editor = Editor('X');
        editor.IsLocked(true);
        Run(new FakePrinter(), (CommandPanel2)editor.CreateCommandHandler(), 1500);
    }
}
