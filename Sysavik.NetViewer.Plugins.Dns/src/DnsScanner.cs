/*
 * Times a DNS lookup of the scanner's host and reports the elapsed milliseconds through
 * OnSucceeded, or reports a failure through OnError. BeginScan starts the lookup and the matching
 * callback finishes it later, while Tick, which the caller invokes repeatedly, reports a timeout
 * once the limit has passed. The stopwatch field, guarded by locker, marks a lookup in flight.
 * Whichever of a callback or Tick takes the lock first reports and clears it, so each scan
 * produces one report.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Dns
{
    public class DnsScanner : Scanner
    {
        public DnsScanner(string address, ResponseTimeOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, options, callback, userObject)
        {
        }

        /// <summary>
        /// Non-null only while a lookup is outstanding; null means idle, finished or timed out.
        /// </summary>
        private volatile Stopwatch stopwatch;
        private readonly object locker = new object();

        public override void BeginScan()
        {
            // An empty Address and an Address that gives no Host are reported as separate errors,
            // and neither starts a lookup.
            if (string.IsNullOrEmpty(Address))
            {
                OnError(ScanErrors.EmptyAddress);
                return;
            }
            if (string.IsNullOrEmpty(Host))
            {
                OnError(ScanErrors.InvalidAddress);
                return;
            }

            lock (locker)
            {
                try
                {
                    // The timer starts before the Begin call, so the time covers the whole lookup
                    // and Tick can enforce the timeout from this point.
                    stopwatch = Stopwatch.StartNew();

                    // An IP literal gets a host-entry lookup, whose name, addresses and aliases
                    // are listed; any other host gets an address lookup through DnsCache, reported
                    // by time only.
                    if (IPAddress.TryParse(Host, out var ipAddress))
                    {
                        System.Net.Dns.BeginGetHostEntry(ipAddress, GetHostEntryCallback, null);
                    }
                    else
                    {
                        DnsCache.BeginGetHostAddresses(Host, GetHostAddressesCallback, null);
                    }
                }
                catch (SocketException exc)
                {
                    // No lookup runs, so Tick must not report a timeout as well.
                    stopwatch = null;
                    OnError(GetSocketErrorCode(exc.SocketErrorCode), exc);
                }
                catch (Exception exc)
                {
                    stopwatch = null;
                    OnError(ScanErrors.InvalidAddress, exc);
                }
            }
        }

        private void GetHostEntryCallback(IAsyncResult res)
        {
            lock (locker)
            {
                // Tick already reported a timeout, so the lookup is still ended and any result or
                // failure is dropped.
                if (stopwatch == null)
                {
                    try { System.Net.Dns.EndGetHostEntry(res); } catch { }
                    return;
                }

                try
                {
                    // The timer is stopped before the result is read, so the reported time does
                    // not include ending the call or building the text.
                    stopwatch.Stop();
                    var milliseconds = stopwatch.ElapsedMilliseconds;

                    var hostEntryInfo = System.Net.Dns.EndGetHostEntry(res);

                    var info = new StringBuilder();
                    info.Append(string.Format("Address resolved in {0} ms", milliseconds));

                    string hostName = hostEntryInfo.HostName;
                    if (!string.IsNullOrEmpty(hostName))
                    {
                        info.AppendLine();
                        info.Append("Host: ");
                        info.Append(hostName);
                    }

                    // Addresses are listed only when there are two or more, giving for example
                    // "Address resolved in 12 ms", "Host: h", "Addresses:", "  a", "  b", each on
                    // its own line.
                    if (hostEntryInfo.AddressList.Length > 1)
                    {
                        info.AppendLine();
                        info.Append("Addresses: ");
                        for (int i = 0; i < hostEntryInfo.AddressList.Length; i++)
                        {
                            info.AppendLine();
                            info.Append("  ");
                            info.Append(hostEntryInfo.AddressList[i]);
                        }
                    }

                    if (hostEntryInfo.Aliases.Length > 0)
                    {
                        // One alias goes on a single "Alias:" line, and several go under
                        // "Aliases:" one per indented line.
                        if (hostEntryInfo.Aliases.Length == 1)
                        {
                            info.AppendLine();
                            info.Append("Alias: ");
                            info.Append(hostEntryInfo.Aliases[0]);
                        }
                        else
                        {
                            info.AppendLine();
                            info.Append("Aliases: ");
                            for (int i = 0; i < hostEntryInfo.Aliases.Length; i++)
                            {
                                info.AppendLine();
                                info.Append("  ");
                                info.Append(hostEntryInfo.Aliases[i]);
                            }
                        }
                    }

                    OnSucceeded(milliseconds, info.ToString());
                }
                catch (SocketException exc)
                {
                    OnError(GetSocketErrorCode(exc.SocketErrorCode), exc);
                }
                catch (Exception exc)
                {
                    OnError(ScanErrors.InvalidAddress, exc);
                }

                // Cleared after success or error alike, so a later Tick does not also report a
                // timeout.
                stopwatch = null;
            }
        }

        private void GetHostAddressesCallback(IAsyncResult res)
        {
            lock (locker)
            {
                if (stopwatch == null)
                {
                    try { DnsCache.EndGetHostAddresses(Host, res); } catch { }
                    return;
                }

                try
                {
                    stopwatch.Stop();
                    var milliseconds = stopwatch.ElapsedMilliseconds;

                    // The returned addresses are not used; only whether the call throws and the
                    // elapsed time count.
                    DnsCache.EndGetHostAddresses(Host, res);

                    OnSucceeded(milliseconds, string.Format("Address resolved in {0} ms", milliseconds));
                }
                catch (SocketException exc)
                {
                    OnError(GetSocketErrorCode(exc.SocketErrorCode), exc);
                }
                catch (Exception exc)
                {
                    OnError(ScanErrors.InvalidAddress, exc);
                }

                stopwatch = null;
            }
        }

        public override void Tick()
        {
            lock (locker)
            {
                // With TimeoutSec 5, the first Tick after 5000 ms have elapsed reports the
                // timeout, since only the callbacks stop the timer.
                if (stopwatch != null
                    && stopwatch.ElapsedMilliseconds > Options.TimeoutSec * 1000)
                {
                    OnError(ScanErrors.Timeout);
                    // Clearing the field stops later Ticks from repeating the error and makes the
                    // late callback discard its result.
                    stopwatch = null;
                }
            }
        }
    }
}
