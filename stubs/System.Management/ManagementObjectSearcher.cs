// Stand-in for WMI (System.Management), a Windows service: it answers the query for the
// Ports (COM & LPT) class from this machine, with one ManagementObject for each entry of the
// working folder named COM or LPT followed by digits, captioned as Windows words it.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string scope, string query)
        {
            // The scope is ignored here, while WMI runs the query in that namespace.
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection ports = new ManagementObjectCollection();
            if (!query.Contains("{4d36e978-e325-11ce-bfc1-08002be10318}"))
                return ports;
            foreach (string entry in Directory.GetFileSystemEntries("."))
            {
                string name = Path.GetFileName(entry);
                if (Regex.IsMatch(name, @"^(COM|LPT)\d+$"))
                    ports.Add(new ManagementObject((name.StartsWith("COM") ? "Communications Port (" : "Printer Port (") + name + ")"));
            }
            return ports;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal ManagementObject(string caption)
        {
            properties["Caption"] = caption;
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }
}
