using System.Diagnostics;
using System.IO;
using System.Threading;
using Sysavik.NetViewer.Plugins;
using Sysavik.NetViewer.Plugins.API;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    public class ScanSchedulerTests
    {
        private static ScanTarget External(string script)
        {
            var settings = new SettingsStore();
            settings.SetString("File", script);
            return new ScanTarget("h", new ScanTargetInfo("External", settings));
        }

        [Fact]
        public void RunsNoMoreScansAtOnceThanItsLimitAndKeepsEachResult()
        {
            // Each scan appends "start" then "end" to this file. With a limit of one, any overlap
            // would show up as two "start" lines in a row.
            string log = Path.GetTempFileName();
            string script = Start.Script($"echo start >> {log}; sleep 0.3; echo end >> {log}");
            // The argument is the most scans run at once; 1 forces the three scans to run one
            // after another.
            var scheduler = new ScanScheduler(1);
            var targets = new[] { External(script), External(script), External(script) };
            scheduler.Start();
            foreach (var target in targets)
                scheduler.Enqueue(target);
            // The count is read straight after enqueuing and must be 3 whether or not the first
            // scan has already been picked up.
            Assert.Equal(3, scheduler.GetPendingCount());

            var results = new System.Collections.Generic.Dictionary<ScanTarget, ScanResult>();
            var stopwatch = Stopwatch.StartNew();
            // Each scan takes about 0.3 s, so three in a row need about 1 s. The 20 s cap only
            // stops a hung scheduler from blocking the run.
            while (results.Count < 3 && stopwatch.ElapsedMilliseconds < 20000)
            {
                foreach (var pair in scheduler.TakeResults())
                    results[pair.Key] = pair.Value;
                Thread.Sleep(50);
            }
            scheduler.Stop();

            foreach (var target in targets)
                Assert.Equal(ResultState.Active, results[target].State);
            Assert.Equal(new[] { "start", "end", "start", "end", "start", "end" }, File.ReadAllLines(log));
            Assert.Equal(0, scheduler.GetPendingCount());
        }

        [Fact]
        public void PluginThatCannotMakeAScannerGivesAnErrorAndFreesItsSlot()
        {
            var scheduler = new ScanScheduler(1);
            var target = new ScanTarget("h", new ScanTargetInfo("SNMP Trap", new SettingsStore()));
            scheduler.Start();
            scheduler.Enqueue(target);
            ScanResult result = null;
            var stopwatch = Stopwatch.StartNew();
            while (result == null && stopwatch.ElapsedMilliseconds < 5000)
            {
                scheduler.TakeResults().TryGetValue(target, out result);
                Thread.Sleep(50);
            }
            scheduler.Stop();
            Assert.Equal(ResultState.Inactive, result.State);
            Assert.Equal(0, scheduler.GetPendingCount());
        }

        [Fact]
        public void ClearPendingDropsQueuedTargets()
        {
            var scheduler = new ScanScheduler(1);
            // The scheduler is never started, so nothing runs; ClearPending must leave no queued
            // targets and no results.
            scheduler.Enqueue(External("/bin/true"));
            scheduler.Enqueue(External("/bin/true"));
            scheduler.ClearPending();
            Assert.Equal(0, scheduler.GetPendingCount());
            Assert.Empty(scheduler.TakeResults());
        }
    }
}
