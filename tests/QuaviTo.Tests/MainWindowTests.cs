using System.Reflection;
using System.Windows.Forms;
using QuaviTo.Properties;
using Xunit;

[Collection("MainForm")]
public class MainWindowTests
{
    static T Field<T>(MainForm form, string name)
    {
        return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    [Fact]
    public void WindowStartsInNormalModeWithConnectionControls()
    {
        using (var form = new MainForm())
        {
            Assert.Same(form, MainForm.Instance);
            Assert.Equal(RunMode.Normal, form.Mode);
            Assert.Equal(5, Field<ComboBox>(form, "dataBit_select").Items.Count);
        }
    }

    [Fact]
    public void ConnectionSettingsAreSavedAndRestored()
    {
        string ip = Settings.Default.tcp_ip, psw = Settings.Default.tcp_psw;
        int port = Settings.Default.tcp_port;
        bool tcp = Settings.Default.comport_connection;
        try
        {
            using (var form = new MainForm())
            {
                Field<RadioButton>(form, "tcpip").Checked = true;
                Assert.False(Field<ComboBox>(form, "comPort_select").Enabled);
                Field<TextBox>(form, "tcp_log_in").Text = "127.0.0.1";
                Field<TextBox>(form, "tcp_port").Text = "9123";
                Field<TextBox>(form, "password").Text = "4321";
                form.SaveConnectionSettings();
            }
            Settings.Default.Reload();
            using (var form = new MainForm())
            {
                Assert.True(Field<RadioButton>(form, "tcpip").Checked);
                Assert.True(Field<TextBox>(form, "tcp_port").Enabled);
                Assert.Equal("127.0.0.1", Field<TextBox>(form, "tcp_log_in").Text);
                Assert.Equal("9123", Field<TextBox>(form, "tcp_port").Text);
                Assert.Equal("4321", Field<TextBox>(form, "password").Text);
            }
        }
        finally
        {
            Settings.Default.tcp_ip = ip;
            Settings.Default.tcp_psw = psw;
            Settings.Default.tcp_port = port;
            Settings.Default.comport_connection = tcp;
            Settings.Default.Save();
        }
    }

    [Fact]
    public void TcpSettingsAreRestoredWithNoSavedPort()
    {
        // Shows only where no serial port is listed at all (a machine without /dev/tty*).
        var s = Settings.Default;
        string port = s.port;
        try
        {
            s.port = ""; s.comport_connection = true; s.tcp_port = 9124;
            using (var form = new MainForm())
            {
                Assert.True(Field<RadioButton>(form, "tcpip").Checked);
                Assert.Equal("9124", Field<TextBox>(form, "tcp_port").Text);
            }
        }
        finally
        {
            s.Reload();
            s.port = port;
        }
    }
}
