/*
 * Reads CPU sensor values through OpenHardwareMonitor and writes the CPU temperature as text over
 * a serial port every five seconds, started and stopped by one toggle button. The toggle handler
 * sets the shared toContinue flag and opens the port; a WinForms timer then repeatedly refreshes
 * the hardware, reads the sensors into fields and writes the temperature. Clearing toContinue from
 * the button, a failed open, a failed write or a new port choice makes the next tick stop the
 * timer for good. The COM list comes from a WMI query when the form loads, and minimizing moves
 * the window into a tray icon.
 */
using System;
using System.Windows.Forms;
using System.Management;
using OpenHardwareMonitor.Hardware;
using System.IO.Ports;

namespace OHWMonitor_Serial_Output
{
    /// <summary>
    /// Main Form for OpenHardwareMonitor Serial Program
    /// </summary>
    public partial class OHWMon_Serial_Form : Form
    {
        public string cpuClock;
        public string cpuTemp;
        public string message;
        /// <summary>
        /// Shared run flag: the button sets it, and open failures, write failures and port changes
        /// clear it; each timer tick reads it to decide whether to keep going.
        /// </summary>
        public bool toContinue = false;

        /// <summary>
        /// Starts as COM3 at 9600 baud, 8N1; picking an entry in the combo box changes only the
        /// port name.
        /// </summary>
        public SerialPort port = new SerialPort("COM3", 9600, Parity.None, 8, StopBits.One);
        public Timer monitorTimer = new Timer();

        public OHWMon_Serial_Form()
        {
            InitializeComponent();
        }

        private void GetSystemInfo()
        {
            // The visitor calls Update on each hardware item and its sub-hardware, so sensor
            // values are fresh before they are read below.
            UpdateVisitor updateVisitor = new UpdateVisitor();
            Computer computer = new Computer();
            computer.Open();

            computer.CPUEnabled = true;
            computer.Accept(updateVisitor);

            for (int i = 0; i < computer.Hardware.Length; i++)
            {
                if (computer.Hardware[i].HardwareType == HardwareType.CPU)
                {
                    for (int j = 0; j < computer.Hardware[i].Sensors.Length; j++)
                    {
                        // Each matching sensor overwrites the field, so on a CPU with several
                        // clock or temperature sensors the last one in array order wins.
                        if (computer.Hardware[i].Sensors[j].SensorType == SensorType.Clock)
                        {
                            cpuClock = computer.Hardware[i].Sensors[j].Value.ToString();
                        }
                        else if (computer.Hardware[i].Sensors[j].SensorType == SensorType.Temperature)
                        {
                            cpuTemp = computer.Hardware[i].Sensors[j].Value.ToString();
                        }
                    }
                }
            }

            computer.Close();
        }

        private void SendSystemInfo()
        {
            message = cpuTemp;
            try
            {
                port.Write(message);
            }
            catch (Exception)
            {
                // With toContinue true this takes the button's stop branch, closing the port and
                // resetting the UI; returning here leaves the label unchanged.
                button1_Click(this, EventArgs.Empty);
                return;
            }
            labelCPUTemp.Text = "CPU Temp: " + message;
        }

        private void SetupConnection()
        {
            try
            {
                port.Open();
            }
            catch (Exception)
            {
                toContinue = false;
                buttonSerialToggle.Text = "Begin Serial Output";
            }
        }

        private void SendBegin()
        {
            SetupConnection();
            // Removing before adding keeps exactly one subscription, so pressing Begin several
            // times does not send several times per tick.
            monitorTimer.Tick -= new EventHandler(TimerEventProcessor);
            monitorTimer.Tick += new EventHandler(TimerEventProcessor);
            monitorTimer.Interval = 5000; //5 seconds
            monitorTimer.Start();
        }

        private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            // Stopping first keeps a slow sensor read or serial write from overlapping the next
            // tick; the timer is re-enabled only while the flag is still set.
            monitorTimer.Stop();

            if (toContinue == true)
            {
                GetSystemInfo();
                SendSystemInfo();
                monitorTimer.Enabled = true;
            }
            else
            {
                toContinue = false;
            }
        }

        /// <summary>
        /// Monitor info visitor class.
        /// </summary>
        public class UpdateVisitor : IVisitor
        {
            public void VisitComputer(IComputer computer)
            {
                computer.Traverse(this);
            }
            public void VisitHardware(IHardware hardware)
            {
                hardware.Update();
                foreach (IHardware subHardware in hardware.SubHardware)
                    subHardware.Accept(this);
            }
            public void VisitSensor(ISensor sensor) { }
            public void VisitParameter(IParameter parameter) { }
        }

        private void OHWMon_Serial_Form_Load(object sender, EventArgs e)
        {

            // Lists Plug and Play devices whose ClassGuid matches the given GUID; each Caption
            // becomes a combo box entry.
            ManagementObjectSearcher searcher =
                new ManagementObjectSearcher("root\\cimv2",
                "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\"");

            comboBoxCOM.Sorted = true;


            foreach (ManagementObject queryObj in searcher.Get())
            {
                comboBoxCOM.Items.Add(queryObj["Caption"]);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (toContinue == false)
            {
                toContinue = true;
                buttonSerialToggle.Text = "End Serial Output";
                SendBegin();
            }
            else
            {
                toContinue = false;
                buttonSerialToggle.Text = "Begin Serial Output";
                labelCPUTemp.Text = "CPU Temp: ";
                port.Close();
            }
        }

        private void OHWMon_Serial_Form_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                ohwmonTrayIcon.Visible = true;
            }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            WindowState = FormWindowState.Normal;
            ohwmonTrayIcon.Visible = false;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            string caption = comboBoxCOM.SelectedItem.ToString();

            if (caption.Contains("(COM"))
            {
                int indexCOM = caption.IndexOf("(COM");

                // SerialPort rejects a PortName change while it is open, so the port is closed and
                // output reset before the name is set.
                port.Close();
                toContinue = false;
                buttonSerialToggle.Text = "Begin Serial Output";
                labelCPUTemp.Text = "CPU Temp: ";
                // The name is cut from just after "(" up to, but not including, the last
                // character: "USB Serial Device (COM5)" has "(" at 18 and length 24, giving
                // Substring(19, 4) = "COM5".
                port.PortName = caption.Substring(indexCOM + 1, (caption.Length - indexCOM - 2));
                return;

            }
        }
    }
}
