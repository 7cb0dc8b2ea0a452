using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.DriveFreeSpace;
using Sysavik.NetViewer.Plugins.Service;
using Sysavik.NetViewer.Plugins.WMI;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    public class WmiJobTests
    {
        [Fact]
        public void CpuGivesALinePerProcessorAndTheAverage()
        {
            var result = Start.Run("CPU", "localhost");
            Assert.Equal(ResultState.Active, result.State);
            var lines = result.Details.Split('\n');
            // Details holds one line per processor, "CPU1: n%" onward, with no trailing line.
            Assert.Equal(Environment.ProcessorCount, lines.Length);
            Assert.StartsWith("CPU1: ", lines[0]);
            var loads = lines.Select(l => long.Parse(l.Substring(l.IndexOf(' ') + 1).TrimEnd('%'))).ToList();
            // LongValue is the average of the per-processor loads, so it lies between their lowest
            // and highest.
            Assert.InRange(result.LongValue, loads.Min(), loads.Max());
        }

        [Fact]
        public void DriveFreeSpaceOfAllOrChosenDrives()
        {
            var root = new DriveInfo("/");
            var all = Start.Run("DriveFreeSpace", "localhost");
            // The root file system is reported as "C:".
            Assert.StartsWith("C: ", all.Details);
            // The value is in megabytes; the +1 allows for rounding.
            Assert.InRange(all.LongValue, 0, root.AvailableFreeSpace / 1024 / 1024 + 1);

            var percent = Start.Run("DriveFreeSpace", "localhost", "Drives=c:", "Unit=Percent");
            // The percent may differ by one from the rounded 100 × free / total.
            Assert.Equal((long)Math.Round(100.0 * root.AvailableFreeSpace / root.TotalSize), percent.LongValue, 1.0);
            // A drive that does not exist gives no value, code 27.
            Assert.Equal(27, Start.Run("DriveFreeSpace", "localhost", "Drives=Z").ErrorCode);
        }

        [Fact]
        public void MemoryGivesEachMeasure()
        {
            long free = Start.Run("Memory", "localhost").LongValue;
            long used = Start.Run("Memory", "localhost", "MemoryMeasure=Used").LongValue;
            long freePercent = Start.Run("Memory", "localhost", "MemoryMeasure=FreeInPercentage").LongValue;
            long usedPercent = Start.Run("Memory", "localhost", "MemoryMeasure=UsedInPercentage").LongValue;
            // The first line of /proc/meminfo is the total in kB. Free plus used must be within 2%
            // of it, so the memory values are read in the same unit.
            long total = long.Parse(File.ReadLines("/proc/meminfo").First().Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]);
            Assert.InRange(free + used, total - total / 50, total + total / 50);
            // The two percents are rounded separately, so their sum may be 99.
            Assert.InRange(freePercent + usedPercent, 99, 100);
            Assert.Equal(100 * free / total, freePercent, 2.0);
        }

        [Fact]
        public void ServiceStates()
        {
            var running = Start.Run("Service", "localhost", "ServiceName=dotnet");
            Assert.Equal("Running", running.StringValue);
            Assert.Equal("Service 'dotnet' is running", running.Details);
            // A name with a quote gives code 50101, unlike the 50100 of a stopped service below.
            Assert.Equal(50101, Start.Run("Service", "localhost", "ServiceName=no'such").ErrorCode);
            // PostgreSQL runs as "postgres": its script's status tells that it runs.
            var postgresql = Start.Run("Service", "localhost", "ServiceName=postgresql");
            Assert.Equal("Running", postgresql.StringValue);
            Assert.Equal("Service 'postgresql' is running", postgresql.Details);
            // Mono's XSP server is installed and left stopped: no process, and status does not answer 0.
            Assert.Equal(50100, Start.Run("Service", "localhost", "ServiceName=mono-xsp4").ErrorCode);
            // A host that cannot be reached reports an "RPC server" error in the details.
            Assert.Contains("RPC server", Start.Run("Service", "remote.invalid", "ServiceName=dotnet").Details);
        }

        [Fact]
        public void TemperatureWithoutSensorIsAnError()
        {
            var result = Start.Run("Temperature", "localhost");
            // Machines without thermal zones must give code 27 instead of a value.
            if (Directory.Exists("/sys/class/thermal") && Directory.GetDirectories("/sys/class/thermal", "thermal_zone*").Length > 0)
                Assert.Equal(ResultState.Active, result.State);
            else
                Assert.Equal(27, result.ErrorCode);
        }

        private sealed class Drives : DriveFreeSpaceScanner
        {
            public Drives(string unit) : base("localhost", Login.Empty, Options(unit), null, null) { }
            private static DriveFreeSpaceOptions Options(string unit)
            {
                var settings = new SettingsStore();
                settings.SetString("Unit", unit);
                return new DriveFreeSpaceOptions(settings);
            }
            public string Details(List<string> props, List<object> values) => GetDetails(props, values);
            public long Decode(object value) => DecodeValue(value, out var l, out _) ? l : -1;
        }

        [Fact]
        public void DriveTriplesBecomeFreeSpaceInMegabytesOrPercent()
        {
            // Each drive is a Capacity, DriveLetter, FreeSpace triple.
            List<string> Props() => new List<string> { "Capacity", "DriveLetter", "FreeSpace", "Capacity", "DriveLetter", "FreeSpace" };
            var values = new List<object> { 200UL << 30, "D:", 50UL << 30, 100UL << 30, "C:", 25UL << 30 };
            var props = Props();
            // 25 of 100 GiB and 50 of 200 GiB both give 25%. Lines are ordered by drive letter, so
            // C: comes before D:, each followed by Environment.NewLine.
            Assert.Equal("C: 25 Gb (25%)" + Environment.NewLine + "D: 50 Gb (25%)" + Environment.NewLine, new Drives("MBytes").Details(props, values));
            // GetDetails reduces props and values in place to one FreeSpace entry per drive, in
            // input order.
            Assert.Equal(new[] { "FreeSpace", "FreeSpace" }, props);
            Assert.Equal(new object[] { 50UL << 30, 25UL << 30 }, values);
            // 1 GiB is 1024 MB.
            Assert.Equal(1024, new Drives("MBytes").Decode(1UL << 30));

            var percent = new List<object> { 0UL, "E:", 0UL };
            new Drives("Percent").Details(new List<string> { "Capacity", "DriveLetter", "FreeSpace" }, percent);
            // A zero capacity gives 0% instead of a division error.
            Assert.Equal(new object[] { 0L }, percent);
            // With Percent the raw value passes through Decode unchanged.
            Assert.Equal(1UL << 30, (ulong)new Drives("Percent").Decode(1UL << 30));
        }

        private sealed class Thermal : TemperatureScanner
        {
            public Thermal(string unit) : base("localhost", Login.Empty, Options(unit), null, null) { }
            private static TemperatureOptions Options(string unit)
            {
                var settings = new SettingsStore();
                settings.SetString("Unit", unit);
                return new TemperatureOptions(settings);
            }
            public long Decode(object value) => DecodeValue(value, out var l, out _) ? l : -1;
            public string Details(List<object> values) => GetDetails(new List<string>(), values);
        }

        [Fact]
        public void TemperaturesConvertFromTenthsOfKelvin()
        {
            // 3032 tenths of a kelvin is 303.2 K, 303.2 − 273.15 = 30.05 °C, shown as 30. In
            // Fahrenheit 30.05 × 9 / 5 + 32 = 86.09, shown as 86. With no unit 303.2 is shown as
            // 303.
            Assert.Equal(30, new Thermal("Celsius").Decode(3032u));
            Assert.Equal(86, new Thermal("Fahrenheit").Decode(3032u));
            Assert.Equal(303, new Thermal("None").Decode(3032u));
            // Sensors are numbered by position from 1, so the null at position 2 is skipped and
            // 2932 becomes "Sensor3: 20°".
            Assert.Equal("Sensor1: 30\u00b0\nSensor3: 20\u00b0", new Thermal("Celsius").Details(new List<object> { 3032u, null, 2932u }));
        }
    }
}
