/*
 * These xUnit tests drive the real window on the test thread. Folder makes a fresh temporary
 * working folder and makes it current for the whole process. The port-list stub turns entries
 * there named COM or LPT plus digits into ports, and the sysfs stub reads the folder that
 * OHM_SYSFS names. Get reads the form's private controls by reflection. PumpUntil runs the message
 * loop, so timer ticks and events fire while a test waits. The serial test links a pseudo-terminal
 * pair with socat, so the bytes the form writes can be read back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using OHWMonitor_Serial_Output;
using Xunit;

public class FormTests
{
    // A new working folder, made the current one, holding the given files ("path=content").
    private static string Folder(params string[] files)
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        foreach (string file in files)
        {
            // Appending "=" makes a bare path split into two parts. "COM3" becomes ["COM3", ""],
            // an empty file, and "name=coretemp" becomes ["name", "coretemp", ""], so a missing
            // content never indexes past the array.
            string[] parts = (file + "=").Split('=');
            // Creates the parent folders of nested paths such as sys/class/hwmon/hwmon0 before the
            // file is written.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, parts[0])));
            File.WriteAllText(Path.Combine(folder, parts[0]), parts[1]);
        }
        Environment.CurrentDirectory = folder;
        return folder;
    }

    private static T Get<T>(object owner, string field)
    {
        // GetField gives null for a name that isn't a non-public instance field, so a misspelt
        // name ends in a NullReferenceException.
        return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>
    /// Calls done() once more after the deadline, so a condition met during the last sleep still
    /// counts as success.
    /// </summary>
    private static bool PumpUntil(Func<bool> done, int seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return done();
    }

    private static OHWMon_Serial_Form Shown()
    {
        OHWMon_Serial_Form form = new OHWMon_Serial_Form();
        form.Show();
        return form;
    }

    [Fact]
    public void WindowStartsWithItsControlsAndPortList()
    {
        Folder("COM3");
        using (OHWMon_Serial_Form form = Shown())
        {
            Assert.Equal("OHW Monitor Serial Program", form.Text);
            Assert.Equal("Begin Serial Output", Get<Button>(form, "buttonSerialToggle").Text);
            Assert.Equal("CPU Temp: ", Get<Label>(form, "labelCPUTemp").Text);
            // The only entry comes from the empty COM3 file that Folder made.
            Assert.Equal(new object[] { "Communications Port (COM3)" }, Get<ComboBox>(form, "comboBoxCOM").Items.Cast<object>());
        }
    }

    [Fact]
    public void ChoosingACommunicationsPortStopsOutputAndSetsThePortName()
    {
        Folder("COM3", "COM7", "LPT1");
        using (OHWMon_Serial_Form form = Shown())
        {
            ComboBox ports = Get<ComboBox>(form, "comboBoxCOM");
            Assert.Equal(new object[] { "Communications Port (COM3)", "Communications Port (COM7)", "Printer Port (LPT1)" }, ports.Items.Cast<object>());
            Get<Button>(form, "buttonSerialToggle").PerformClick();

            ports.SelectedItem = "Communications Port (COM7)";
            Assert.Equal("COM7", form.port.PortName);
            Assert.False(form.toContinue);
            Assert.Equal("Begin Serial Output", Get<Button>(form, "buttonSerialToggle").Text);
            Assert.Equal("CPU Temp: ", Get<Label>(form, "labelCPUTemp").Text);

            // Choosing a printer port is expected to leave the port name at COM7.
            ports.SelectedItem = "Printer Port (LPT1)";
            Assert.Equal("COM7", form.port.PortName);
        }
    }

    [Fact]
    public void BeginSendsTheLastCpuTemperatureEveryTickAndEndStops()
    {
        string folder = Folder("sys/class/hwmon/hwmon0/name=coretemp", "sys/class/hwmon/hwmon0/temp1_input=47000",
            "sys/class/hwmon/hwmon0/temp2_input=52000", "sys/devices/system/cpu/cpu0/cpufreq/scaling_cur_freq=2400000",
            "sys/devices/system/cpu/cpu1/cpufreq/scaling_cur_freq=3100000");
        Environment.SetEnvironmentVariable("OHM_SYSFS", folder + "/sys");
        // socat joins two pseudo-terminals and links them in the working folder as COM3 and
        // COM3.device. COM3 matches the port pattern, and COM3.device does not. raw and echo=0
        // pass the bytes unchanged.
        Process cable = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=COM3.device") { UseShellExecute = false });
        try
        {
            // socat makes its links asynchronously, so the test waits up to five seconds for both.
            Assert.True(PumpUntil(() => File.Exists("COM3") && File.Exists("COM3.device"), 5));
            using (FileStream device = new FileStream("COM3.device", FileMode.Open, FileAccess.Read))
            using (OHWMon_Serial_Form form = Shown())
            {
                byte[] buffer = new byte[16];
                // The read is started before output begins, so the first bytes written to COM3
                // land in this 16-byte buffer.
                Task<int> received = device.ReadAsync(buffer, 0, buffer.Length);
                Button toggle = Get<Button>(form, "buttonSerialToggle");
                Label label = Get<Label>(form, "labelCPUTemp");
                // A port that isn't there: Begin ends at once.
                form.port.PortName = "COM4";
                toggle.PerformClick();
                Assert.False(form.toContinue);
                Assert.Equal("Begin Serial Output", toggle.Text);

                form.port.PortName = "COM3";
                toggle.PerformClick();
                Assert.True(form.port.IsOpen);

                Assert.True(PumpUntil(() => received.IsCompleted, 10));
                // hwmon0 is named coretemp, so both inputs are read in the order of N: 47000/1000
                // = 47, then 52000/1000 = 52. The last one, 52, is what is sent, and cpu1's
                // 3100000 kHz gives 3100 MHz.
                Assert.Equal("52", Encoding.ASCII.GetString(buffer, 0, received.Result));
                Assert.Equal("CPU Temp: 52", label.Text);
                Assert.Equal("3100", form.cpuClock);

                toggle.PerformClick();
                Assert.Equal("CPU Temp: ", label.Text);
                Assert.False(form.port.IsOpen);

                // The cable pulled while output runs: the next tick ends it.
                toggle.PerformClick();
                // Killing socat closes the other end of the pseudo-terminal. The form's next tick
                // is expected to notice, stop output and close the port.
                cable.Kill();
                Assert.True(PumpUntil(() => !form.toContinue, 10));
                Assert.Equal("Begin Serial Output", toggle.Text);
                Assert.False(form.port.IsOpen);
            }
        }
        finally
        {
            // Kills socat here as well when an assertion failed before the deliberate kill.
            if (!cable.HasExited)
                cable.Kill();
        }
    }

    // Whether the form's window is on the screen: after Show() on a form that it had minimised, Mono's
    // Form.Visible stays false though the window is mapped again.
    private static bool Mapped(Form form)
    {
        // Hwnd is not public, so it is fetched by name from the Windows Forms assembly.
        // ObjectFromHandle maps the form's handle to it, and its Mapped property tells whether the
        // native window is shown.
        Type hwnd = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
        return (bool)hwnd.GetProperty("Mapped").GetValue(hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { form.Handle }));
    }

    [Fact]
    public void MinimisingHidesInTheTrayAndDoubleClickRestores()
    {
        using (OHWMon_Serial_Form form = Shown())
        {
            NotifyIcon tray = Get<NotifyIcon>(form, "ohwmonTrayIcon");
            // The tray icon is hidden first, so the later check proves that minimising is what
            // showed it.
            tray.Visible = false;
            form.WindowState = FormWindowState.Minimized;
            Assert.True(PumpUntil(() => !form.Visible, 5));
            Assert.True(tray.Visible);

            // The non-public OnMouseDoubleClick is invoked by reflection with a two-click
            // left-button event. This raises the tray icon's double-click as a real one would.
            typeof(NotifyIcon).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(tray, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
            Assert.True(PumpUntil(() => form.WindowState == FormWindowState.Normal, 5));
            Assert.True(Mapped(form));
            Assert.False(tray.Visible);
        }
    }
}
