// Stand-in for Windows' WMI (System.Management), absent on this machine. It answers the three
// queries HeapSpace sends (disk drives, a disk's partitions, a partition's logical disk) from the
// table in drives.txt in the program's folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
            set { properties[propertyName] = value; }
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public IEnumerable<ManagementObject> Get()
        {
            // Each row: caption, disk device id, serial number, partition device id, drive letter.
            var rows = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "drives.txt"))
                .Where(line => !string.IsNullOrWhiteSpace(line) && !line.StartsWith("#"))
                .Select(line => line.Split('|').Select(field => field.Trim()).ToArray())
                .ToList();

            if (Regex.IsMatch(query, @"^\s*Select \* from Win32_DiskDrive\s*$", RegexOptions.IgnoreCase))
                return rows.GroupBy(row => row[1]).Select(disk => Make("Caption", disk.First()[0], "DeviceID", disk.Key, "SerialNumber", disk.First()[2]));

            Match partitions = Regex.Match(query, "^ASSOCIATORS OF {Win32_DiskDrive.DeviceID=\"(.*)\"} WHERE AssocClass = Win32_DiskDriveToDiskPartition$", RegexOptions.IgnoreCase);
            if (partitions.Success)
            {
                // The caller doubles the backslashes of the device id, as WQL wants.
                string disk = partitions.Groups[1].Value.Replace(@"\\", @"\");
                return rows.Where(row => row[1] == disk).Select(row => row[3]).Distinct().Select(part => Make("DeviceID", part));
            }

            Match logicalDisks = Regex.Match(query, "^ASSOCIATORS OF {Win32_DiskPartition.DeviceID='(.*)'} WHERE AssocClass = Win32_LogicalDiskToPartition$", RegexOptions.IgnoreCase);
            if (logicalDisks.Success)
                return rows.Where(row => row[3] == logicalDisks.Groups[1].Value).Select(row => Make("DeviceID", row[4]));

            throw new ArgumentException("Invalid query", "queryString");
        }

        private static ManagementObject Make(params string[] namesAndValues)
        {
            var result = new ManagementObject();
            for (int i = 0; i < namesAndValues.Length; i += 2)
                result[namesAndValues[i]] = namesAndValues[i + 1];
            return result;
        }
    }
}
