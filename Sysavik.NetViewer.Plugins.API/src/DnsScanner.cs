/*
 * Resolves the scan's Host to IP addresses and passes them to the subclass's OnAddressResolved, or
 * reports an error. BeginScan validates Address and Host, hands a literal IP over at once, and
 * otherwise starts an asynchronous DnsCache lookup with a stopwatch running. The lookup callback
 * and Tick race under the lock: whichever clears the stopwatch first reports, and the other stays
 * silent. Socket failures map through GetSocketErrorCode, and other failures or an empty answer
 * give InvalidAddress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    /// <summary>
    /// Resolves Host through the DnsCache, then hands the addresses to OnAddressResolved. Tick
    /// reports a timeout while the name is still being resolved.
    /// </summary>
    public abstract class DnsScanner : Scanner {
        private readonly object locker = new object();
        private Stopwatch stopwatch;

        protected DnsScanner(string address, ScannerOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, options, callback, userObject) {
        }

        protected DnsScanner(string address, Login login, ScannerOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, login, null, options, callback, userObject) {
        }

        protected DnsScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, login, attributes, options, callback, userObject) {
        }

        protected abstract void OnAddressResolved(IPAddress[] ipAddresses);

        public override void BeginScan() {
            if (string.IsNullOrEmpty(Address)) {
                OnError(ScanErrors.EmptyAddress);
                return;
            }
            if (string.IsNullOrEmpty(Host)) {
                OnError(ScanErrors.InvalidAddress);
                return;
            }
            IPAddress ipAddress;
            // A literal IP skips both the lookup and the stopwatch, so Tick never times it out.
            if (IPAddress.TryParse(Host, out ipAddress)) {
                OnAddressResolved(new[] { ipAddress });
                return;
            }
            // The stopwatch is set before the lookup starts, so a callback that completes
            // immediately finds it non-null.
            lock (locker) {
                stopwatch = Stopwatch.StartNew();
            }
            try {
                DnsCache.BeginGetHostAddresses(Host, GetHostAddressesCallback, null);
            } catch (Exception exc) {
                // Clearing it here stops Tick from adding a timeout after this synchronous
                // failure.
                lock (locker) stopwatch = null;
                OnResolveError(exc);
            }
        }

        private void GetHostAddressesCallback(IAsyncResult res) {
            lock (locker) {
                // Tick has reported a timeout already.
                if (stopwatch == null)
                    return;
                // Clearing under the lock claims the outcome, so a later Tick sees null and
                // reports nothing.
                stopwatch = null;
            }
            IPAddress[] addresses;
            try {
                addresses = DnsCache.EndGetHostAddresses(Host, res);
            } catch (Exception exc) {
                OnResolveError(exc);
                return;
            }
            // An empty answer is reported as InvalidAddress instead of being passed on.
            if (addresses.Length == 0) {
                OnError(ScanErrors.InvalidAddress);
                return;
            }
            OnAddressResolved(addresses);
        }

        private void OnResolveError(Exception exc) {
            var socketException = exc as SocketException;
            if (socketException != null)
                OnError(GetSocketErrorCode(socketException.SocketErrorCode), exc);
            else
                OnError(ScanErrors.InvalidAddress, exc);
        }

        public override void Tick() {
            lock (locker) {
                // With TimeoutSec of 5, elapsed time of exactly 5000 ms still returns, and the
                // first tick after that reports the timeout.
                if (stopwatch == null || stopwatch.ElapsedMilliseconds <= Options.TimeoutSec * 1000)
                    return;
                // Once cleared, the late callback returns without reporting its result.
                stopwatch = null;
            }
            OnError(ScanErrors.Timeout);
        }
    }
}
