using System;
using System.Diagnostics;
using System.Threading;
using Sysavik.NetViewer.Plugins;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer
{
    /// <summary>
    /// The host's part: netviewer &lt;plugin name&gt; &lt;address&gt; [Name=Value ...] runs one scan and
    /// prints its result.
    /// </summary>
    internal static class Program
    {
        // A scanner that never reports is given up this long after its own timeout.
        private const int GraceSec = 30;

        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: netviewer <plugin name> <address> [Name=Value ...]");
                Console.WriteLine("Plug-ins: " + string.Join(", ", PluginRegistry.All));
                return 2;
            }
            var settings = new SettingsStore();
            for (int i = 2; i < args.Length; i++)
            {
                int index = args[i].IndexOf('=');
                if (index <= 0)
                {
                    Console.WriteLine("Not a Name=Value pair: " + args[i]);
                    return 2;
                }
                settings.Values[args[i].Substring(0, index)] = args[i].Substring(index + 1);
            }
            ScanResult result = Scan(args[0], args[1], settings);
            Console.WriteLine("State: " + result.State);
            Console.WriteLine("Value: " + (result.StringValue ?? result.LongValue.ToString()));
            Console.WriteLine("Error code: " + result.ErrorCode);
            Console.WriteLine("Details: " + result.Details);
            return result.State == ResultState.Active ? 0 : 1;
        }

        /// <summary>
        /// Runs the target through the ScanScheduler as the server does; with a User setting the
        /// scanner is made here with that login, as the host does.
        /// </summary>
        internal static ScanResult Scan(string pluginName, string address, SettingsStore settings)
        {
            int limitMs = (settings.GetIntDef("TimeoutSec", ScannerOptions.DefaultTimeoutSec) + GraceSec) * 1000;
            Plugin plugin = PluginRegistry.Find(pluginName);
            string user = settings.GetStringDef("User", "");
            if (plugin != null && user.Length > 0)
            {
                return ScanWithLogin(plugin, address, new Login(0, user, user, settings.GetPassword("Password")), settings, limitMs);
            }

            var target = new ScanTarget(address, new ScanTargetInfo(pluginName, settings));
            var scheduler = new ScanScheduler(1);
            scheduler.Start();
            scheduler.Enqueue(target);
            var stopwatch = Stopwatch.StartNew();
            try
            {
                while (stopwatch.ElapsedMilliseconds < limitMs)
                {
                    if (scheduler.TakeResults().TryGetValue(target, out var result))
                    {
                        return result;
                    }
                    Thread.Sleep(50);
                }
                return ScanResult.Error((int)ScanErrors.Timeout, "");
            }
            finally
            {
                scheduler.Stop();
            }
        }

        private static ScanResult ScanWithLogin(Plugin plugin, string address, Login login, SettingsStore settings, int limitMs)
        {
            ScanResult result = null;
            using (var done = new ManualResetEventSlim())
            {
                Scanner scanner = plugin.CreateScanner(address, login, null, plugin.LoadOptions(settings),
                    (s, r, state) => { result = r; done.Set(); }, null);
                scanner.BeginScan();
                var stopwatch = Stopwatch.StartNew();
                while (!done.Wait(500))
                {
                    if (stopwatch.ElapsedMilliseconds > limitMs)
                    {
                        return ScanResult.Error((int)ScanErrors.Timeout, "");
                    }
                    scanner.Tick();
                }
            }
            return result;
        }
    }
}
