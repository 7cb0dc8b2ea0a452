using System;
using System.IO;
using Sysavik.NetViewer.Plugins.API;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    public class LocalJobTests
    {
        [Fact]
        public void ExternalMeasuresRunTime()
        {
            // LongValue is the run time in milliseconds. A 0.2 s sleep is checked against 150–5000
            // to leave room for process start-up.
            var result = Start.Run("External", "127.0.0.1", "File=" + Start.Script("sleep 0.2"));
            Assert.Equal(ResultState.Active, result.State);
            Assert.InRange(result.LongValue, 150, 5000);
            Assert.EndsWith("exit code: 0", result.Details);
        }

        [Fact]
        public void ExternalExitCodeInInactiveRangeIsAnError()
        {
            string script = Start.Script("exit 3");
            // Exit code 3 falls inside 1..5 and so is an error. It falls outside 4..5 and so is
            // Active.
            Assert.Equal(50001, Start.Run("External", "h", "File=" + script, "InactiveByExitCode=true",
                "InactiveMinExitCode=1", "InactiveMaxExitCode=5").ErrorCode);
            Assert.Equal(ResultState.Active, Start.Run("External", "h", "File=" + script, "InactiveByExitCode=true",
                "InactiveMinExitCode=4", "InactiveMaxExitCode=5").State);
        }

        [Fact]
        public void ExternalReadsValueAfterPrefixWithMacros()
        {
            var result = Start.Run("External", "127.0.0.1", "File=" + Start.Script("echo \"host $1 value: 17\""),
                "Arguments=%IP%", "ExtractValue=true", "ValuePrefix=value:");
            Assert.Equal(17, result.LongValue);
            Assert.Equal("host 127.0.0.1 value: 17", result.Details);
        }

        [Fact]
        public void ExternalMissingFileAndTimeout()
        {
            Assert.Equal(50004, Start.Run("External", "h", "File=/no/such/file").ErrorCode);
            Assert.Equal(20, Start.Run("External", "h", "File=" + Start.Script("sleep 3"), "TimeoutSec=1").ErrorCode);
        }

        [Fact]
        public void ExternalValueFromLongOutputAndHungProcess()
        {
            // 200000 characters come before the value line, which must still be found at the end
            // of the output.
            var result = Start.Run("External", "h", "File=" + Start.Script("head -c 200000 /dev/zero | tr '\\0' x; echo; echo value: 5"),
                "ExtractValue=true", "ValuePrefix=value:", "TimeoutSec=3");
            Assert.Equal(5, result.LongValue);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The script prints and then hangs. The 1 s timeout must end the run well before its 8
            // s sleep; the 5 s bound checks this.
            Assert.Equal(20, Start.Run("External", "h", "File=" + Start.Script("echo started; sleep 8"), "ExtractValue=true", "TimeoutSec=1").ErrorCode);
            Assert.InRange(watch.ElapsedMilliseconds, 0, 5000);
        }

        /// <summary>
        /// Files of 5, 3 and 7 bytes (15 in all). c.log sits in a subfolder and is ten days old, so
        /// it tests recursion and the age filter.
        /// </summary>
        private static string Folder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.log"), "12345");
            File.WriteAllText(Path.Combine(dir, "b.txt"), "123");
            File.WriteAllText(Path.Combine(dir, "sub", "c.log"), "1234567");
            File.SetLastWriteTime(Path.Combine(dir, "sub", "c.log"), DateTime.Now.AddDays(-10));
            return dir;
        }

        [Fact]
        public void FilesCountSizeAndSpeed()
        {
            string dir = Folder();
            Assert.Equal(3, Start.Run("Files", dir).LongValue);
            var size = Start.Run("Files", dir, "Measure=size");
            Assert.Equal(15, size.LongValue);
            Assert.Equal("15 bytes in 3 files.", size.Details);
            var speed = Start.Run("Files", dir, "Measure=speed");
            Assert.Equal(ResultState.Active, speed.State);
            Assert.StartsWith("15 bytes read from 3 files", speed.Details);
        }

        [Fact]
        public void FilesMaskAndAgeFilter()
        {
            string dir = Folder();
            Assert.Equal(2, Start.Run("Files", dir, "Mask=*.log").LongValue);
            // NotOlderDays=5 drops the ten-day-old c.log. With *.log as well, only a.log's 5 bytes
            // remain.
            Assert.Equal(2, Start.Run("Files", dir, "NotOlderDays=5").LongValue);
            Assert.Equal(5, Start.Run("Files", dir, "Mask=*.log", "NotOlderDays=5", "Measure=size").LongValue);
            Assert.Equal(7, Start.Run("Files", Path.Combine(dir, "sub", "c.log"), "Measure=size").LongValue);
        }

        [Fact]
        public void FilesMissingPathAndNoMatchForSpeed()
        {
            Assert.Equal(50002, Start.Run("Files", "/no/such/folder").ErrorCode);
            // A speed measure with no matching file is an error, not a zero.
            Assert.Equal(50003, Start.Run("Files", Folder(), "Mask=*.none", "Measure=speed").ErrorCode);
        }
    }
}
