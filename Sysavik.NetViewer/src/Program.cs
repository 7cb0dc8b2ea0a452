using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Sysavik.NetViewer.Plugins;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.SNMP;
using Sysavik.NetViewer.Plugins.SnmpTrap;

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

        /// <summary>
        /// Exit codes: 0 when the result is Active, 1 for any other result, 2 for bad arguments.
        /// </summary>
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
                // Rejects an argument with no '=' or with an empty name. The value is everything
                // after the first '=', so "A=b=c" sets A to "b=c".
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
            // For example, TimeoutSec=10 gives (10 + 30) * 1000 = 40000 ms.
            int limitMs = (settings.GetIntDef("TimeoutSec", ScannerOptions.DefaultTimeoutSec) + GraceSec) * 1000;
            Plugin plugin = PluginRegistry.Find(pluginName);
            // For an unknown plug-in name, plugin and options are both null and the scan goes
            // through the scheduler.
            ScannerOptions options = plugin?.LoadOptions(settings);
            if (options is SnmpTrapOptions trap)
            {
                return AwaitTrap(address, trap, limitMs);
            }
            string user = settings.GetStringDef("User", "");
            if (plugin != null && user.Length > 0)
            {
                return ScanWithLogin(plugin, address, new Login(0, user, user, settings.GetPassword("Password")), options, limitMs);
            }

            var target = new ScanTarget(address, new ScanTargetInfo(pluginName, settings));
            var scheduler = new ScanScheduler(1);
            scheduler.Start();
            scheduler.Enqueue(target);
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // Polls every 50 ms until the scheduler has this target's result or the limit
                // passes.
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
                // Runs on every exit, including the timeout.
                scheduler.Stop();
            }
        }

        /// <summary>
        /// The SNMP Trap plug-in has no scanner: its traps are awaited with the SnmpTrapServer on
        /// the options' port, from the address, for the OID.
        /// </summary>
        private static ScanResult AwaitTrap(string address, SnmpTrapOptions options, int limitMs)
        {
            var server = new SnmpTrapServer(new IPEndPoint(IPAddress.Any, options.Port));
            try
            {
                foreach (var ip in DnsCache.GetHostAddresses(ScannerUtils.GetHostFromAddress(address)))
                {
                    // An IPv4-mapped IPv6 address is registered in its plain IPv4 form.
                    server.Add(ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip, options.Oid);
                }
                var results = new List<SnmpTrapResult>();
                var stopwatch = Stopwatch.StartNew();
                // Only the first trap received is used.
                while (results.Count == 0)
                {
                    if (stopwatch.ElapsedMilliseconds > options.TimeoutSec * 1000)
                    {
                        return ScanResult.Error((int)ScanErrors.Timeout, "");
                    }
                    Thread.Sleep(50);
                    server.PopResults(results);
                }
                var value = results[0].Value;
                // int and long values give a numeric result; any other value gives its text.
                return value is int || value is long
                    ? ScanResult.Succeeded(Convert.ToInt64(value), results[0].Details)
                    : ScanResult.Succeeded(value.ToString(), results[0].Details);
            }
            finally
            {
                server.Close();
            }
        }

        private static ScanResult ScanWithLogin(Plugin plugin, string address, Login login, ScannerOptions options, int limitMs)
        {
            ScanResult result = null;
            using (var done = new ManualResetEventSlim())
            {
                Scanner scanner = plugin.CreateScanner(address, login, null, options,
                    (s, r, state) => { result = r; done.Set(); }, null);
                scanner.BeginScan();
                var stopwatch = Stopwatch.StartNew();
                // Tick every 500 ms lets the scanner report its own timeout; limitMs only stops a
                // scanner that never reports.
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
