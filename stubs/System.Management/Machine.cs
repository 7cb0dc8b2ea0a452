// Part of the WMI stand-in: the classes that the WMI plug-ins query, filled from this machine.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.Management
{
    internal static class Machine
    {
        /// <summary>
        /// Unlike WMI's Win32_Processor, which gives one row per processor, this stub gives one row
        /// per "cpuN" line of /proc/stat, so one per logical CPU.
        /// </summary>
        public static List<Dictionary<string, object>> GetClass(string ns, string name)
        {
            bool cimv2 = string.Equals(ns, "root\\cimv2", StringComparison.OrdinalIgnoreCase);
            bool wmi = string.Equals(ns, "root\\WMI", StringComparison.OrdinalIgnoreCase);
            switch (name.ToLowerInvariant())
            {
                case "win32_processor" when cimv2:
                case "cim_processor" when cimv2:
                    return Processors();
                case "win32_operatingsystem" when cimv2:
                    return OperatingSystem();
                case "win32_volume" when cimv2:
                    return Volumes();
                case "win32_service" when cimv2:
                    return Services();
                case "msacpi_thermalzonetemperature" when wmi:
                    return ThermalZones();
            }
            throw new ManagementException("Invalid class.");
        }

        private static Dictionary<string, object> Row() => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        // Each processor's load over half a second, from two readings of /proc/stat.
        private static List<Dictionary<string, object>> Processors()
        {
            var first = ReadCpuTimes();
            Thread.Sleep(500);
            var second = ReadCpuTimes();
            var rows = new List<Dictionary<string, object>>();
            foreach (var pair in second)
            {
                var before = first[pair.Key];
                long total = pair.Value.Item1 - before.Item1;
                long idle = pair.Value.Item2 - before.Item2;
                var row = Row();
                row["DeviceID"] = "CPU" + pair.Key;
                row["LoadPercentage"] = (ushort)(total > 0 ? Math.Round(100.0 * (total - idle) / total) : 0);
                rows.Add(row);
            }
            return rows;
        }

        // Total and idle (with iowait) jiffies of each "cpuN" line.
        private static SortedDictionary<int, Tuple<long, long>> ReadCpuTimes()
        {
            var times = new SortedDictionary<int, Tuple<long, long>>();
            foreach (var line in File.ReadAllLines("/proc/stat"))
            {
                var fields = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 6 || !fields[0].StartsWith("cpu") || fields[0] == "cpu")
                    continue;
                var numbers = fields.Skip(1).Select(f => long.Parse(f, CultureInfo.InvariantCulture)).ToArray();
                times[int.Parse(fields[0].Substring(3), CultureInfo.InvariantCulture)] = Tuple.Create(numbers.Sum(), numbers[3] + numbers[4]);
            }
            return times;
        }

        // Free memory is what the kernel counts as available, in KB as WMI gives it.
        private static List<Dictionary<string, object>> OperatingSystem()
        {
            var info = new Dictionary<string, ulong>();
            foreach (var line in File.ReadAllLines("/proc/meminfo"))
            {
                var fields = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length >= 2)
                    info[fields[0]] = ulong.Parse(fields[1], CultureInfo.InvariantCulture);
            }
            var row = Row();
            row["FreePhysicalMemory"] = info["MemAvailable"];
            row["TotalVisibleMemorySize"] = info["MemTotal"];
            return new List<Dictionary<string, object>> { row };
        }

        /// <summary>
        /// The fixed file systems: "/" stands as C:, the others as D:, E: ... in the order of the
        /// mount table.
        /// </summary>
        private static List<Dictionary<string, object>> Volumes()
        {
            var drives = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady)
                .GroupBy(d => d.Name).Select(g => g.First())
                .OrderBy(d => d.Name == "/" ? 0 : 1).ToList();
            var rows = new List<Dictionary<string, object>>();
            for (int i = 0; i < drives.Count && i < 24; i++)
            {
                var row = Row();
                row["Capacity"] = (ulong)drives[i].TotalSize;
                row["DriveLetter"] = (char)('C' + i) + ":";
                row["DriveType"] = 3u;
                row["FreeSpace"] = (ulong)drives[i].AvailableFreeSpace;
                // Name is the mount point here, such as "/", where Win32_Volume gives a path such
                // as "C:\".
                row["Name"] = drives[i].Name;
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Each running process name is a running service; a script in /etc/init.d whose name
        /// (or name + "d") runs as no process is a stopped one.
        /// </summary>
        private static List<Dictionary<string, object>> Services()
        {
            var running = new HashSet<string>();
            foreach (var dir in Directory.GetDirectories("/proc"))
            {
                try
                {
                    if (char.IsDigit(Path.GetFileName(dir)[0]))
                        running.Add(File.ReadAllText(Path.Combine(dir, "comm")).Trim());
                }
                catch (IOException)
                {
                }
            }
            var states = new SortedDictionary<string, string>();
            if (Directory.Exists("/etc/init.d"))
            {
                foreach (var script in Directory.GetFiles("/etc/init.d"))
                {
                    string name = Path.GetFileName(script);
                    if (name.IndexOf('.') < 0)
                        states[name] = running.Contains(name) || running.Contains(name + "d") || StatusAnswers(script) ? "Running" : "Stopped";
                }
            }
            foreach (var name in running)
                states[name] = "Running";
            var rows = new List<Dictionary<string, object>>();
            foreach (var pair in states)
            {
                var row = Row();
                row["Name"] = pair.Key;
                row["State"] = pair.Value;
                rows.Add(row);
            }
            return rows;
        }

        // An init script's own "status" exits with 0 while its service runs.
        private static bool StatusAnswers(string script)
        {
            var info = new Diagnostics.ProcessStartInfo(script, "status") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            try
            {
                using (var process = Diagnostics.Process.Start(info))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (ComponentModel.Win32Exception)
            {
                return false;
            }
        }

        // Millidegrees Celsius from /sys/class/thermal, as tenths of a kelvin.
        private static List<Dictionary<string, object>> ThermalZones()
        {
            var rows = new List<Dictionary<string, object>>();
            const string root = "/sys/class/thermal";
            if (!Directory.Exists(root))
                return rows;
            foreach (var zone in Directory.GetDirectories(root, "thermal_zone*").OrderBy(z => z))
            {
                string file = Path.Combine(zone, "temp");
                if (!File.Exists(file) || !long.TryParse(File.ReadAllText(file).Trim(), out var milli))
                    continue;
                var row = Row();
                row["CurrentTemperature"] = (uint)Math.Round(milli / 100.0 + 2731.5);
                row["InstanceName"] = Path.GetFileName(zone);
                rows.Add(row);
            }
            return rows;
        }
    }
}
