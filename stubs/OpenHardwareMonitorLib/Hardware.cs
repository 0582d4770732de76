// Stand-in for OpenHardwareMonitorLib, which reads sensors through a Windows kernel driver.
// This one reads Linux's sysfs, below the folder that OHM_SYSFS names ("/sys" by default):
// the CPU's temperatures from the temp<N>_input files (millidegrees) of each hwmon device named
// coretemp or k10temp, its clocks from each core's cpufreq/scaling_cur_freq (kHz), at every Update().
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace OpenHardwareMonitor.Hardware
{
    public enum HardwareType { CPU }

    public enum SensorType { Clock, Temperature }

    public interface IParameter { }

    public interface IVisitor
    {
        void VisitComputer(IComputer computer);
        void VisitHardware(IHardware hardware);
        void VisitSensor(ISensor sensor);
        void VisitParameter(IParameter parameter);
    }

    public interface IComputer
    {
        void Traverse(IVisitor visitor);
    }

    public interface ISensor
    {
        SensorType SensorType { get; }
        float? Value { get; }
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        ISensor[] Sensors { get; }
        IHardware[] SubHardware { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    public class Computer : IComputer
    {
        private bool open;
        private bool cpuEnabled;

        public IHardware[] Hardware { get; private set; } = new IHardware[0];

        public bool CPUEnabled
        {
            get { return cpuEnabled; }
            set { cpuEnabled = value; Refresh(); }
        }

        public void Open()
        {
            open = true;
            Refresh();
        }

        public void Close()
        {
            open = false;
            Refresh();
        }

        private void Refresh()
        {
            // Setting CPUEnabled or calling Open() always builds a fresh Cpu whose sensors are
            // empty until updated. OpenHardwareMonitorLib instead adds or removes the CPU only
            // when the setting actually changes on an open computer.
            Hardware = open && cpuEnabled ? new IHardware[] { new Cpu() } : new IHardware[0];
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitComputer(this);
        }

        public void Traverse(IVisitor visitor)
        {
            foreach (IHardware hardware in Hardware)
                hardware.Accept(visitor);
        }
    }

    internal class Sensor : ISensor
    {
        public SensorType SensorType { get; set; }
        public float? Value { get; set; }
    }

    internal class Cpu : IHardware
    {
        public HardwareType HardwareType { get { return HardwareType.CPU; } }
        /// <summary>
        /// In this stub Sensors stays empty until the first Update(), and each Update() swaps in
        /// new Sensor objects. The library creates a CPU's sensors when the hardware is added, and
        /// Update() refreshes their values in place.
        /// </summary>
        public ISensor[] Sensors { get; private set; } = new ISensor[0];
        public IHardware[] SubHardware { get { return new IHardware[0]; } }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitHardware(this);
        }

        public void Update()
        {
            string root = Environment.GetEnvironmentVariable("OHM_SYSFS") ?? "/sys";
            List<ISensor> sensors = new List<ISensor>();
            foreach (string hwmon in Numbered(root + "/class/hwmon", "hwmon", ""))
            {
                string name = File.Exists(hwmon + "/name") ? File.ReadAllText(hwmon + "/name").Trim() : "";
                if (name == "coretemp" || name == "k10temp")
                    foreach (string input in Numbered(hwmon, "temp", "_input"))
                        sensors.Add(Read(SensorType.Temperature, input));
            }
            foreach (string core in Numbered(root + "/devices/system/cpu", "cpu", ""))
                if (File.Exists(core + "/cpufreq/scaling_cur_freq"))
                    sensors.Add(Read(SensorType.Clock, core + "/cpufreq/scaling_cur_freq"));
            Sensors = sensors.ToArray();
        }

        // Millidegrees to degrees, kHz to MHz.
        private static ISensor Read(SensorType type, string file)
        {
            return new Sensor { SensorType = type, Value = float.Parse(File.ReadAllText(file).Trim()) / 1000 };
        }

        // The entries of folder named prefix<N>suffix, in the order of N.
        private static IEnumerable<string> Numbered(string folder, string prefix, string suffix)
        {
            if (!Directory.Exists(folder))
                return new string[0];
            Regex pattern = new Regex("^" + prefix + @"(\d+)" + suffix + "$");
            return Directory.GetFileSystemEntries(folder)
                .Select(entry => pattern.Match(Path.GetFileName(entry)))
                .Where(match => match.Success)
                .OrderBy(match => int.Parse(match.Groups[1].Value))
                .Select(match => folder + "/" + match.Value);
        }
    }
}
