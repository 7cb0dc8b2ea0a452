using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    /// <summary>
    /// Resolves host names and keeps each answer for a minute, so that the scans of one host
    /// share one lookup.
    /// </summary>
    public static class DnsCache {
        private static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(1);
        private static readonly Dictionary<string, KeyValuePair<DateTime, IPAddress[]>> cache =
            new Dictionary<string, KeyValuePair<DateTime, IPAddress[]>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Begin/End pattern: state becomes AsyncState, and callback runs only after the result is
        /// set, so calling End inside it does not block.
        /// </summary>
        public static IAsyncResult BeginGetHostAddresses(string host, AsyncCallback callback, object state) {
            Task<IPAddress[]> task = GetHostAddressesAsync(host);
            var tcs = new TaskCompletionSource<IPAddress[]>(state);
            // On a cache hit the task is already complete, so callback runs on the caller's thread
            // before Begin returns.
            task.ContinueWith(t => {
                if (t.IsFaulted)
                    tcs.TrySetException(t.Exception.InnerExceptions);
                else
                    tcs.TrySetResult(t.Result);
                if (callback != null)
                    callback(tcs.Task);
            }, TaskContinuationOptions.ExecuteSynchronously);
            return tcs.Task;
        }

        public static IPAddress[] EndGetHostAddresses(string host, IAsyncResult asyncResult) {
            return ((Task<IPAddress[]>)asyncResult).GetAwaiter().GetResult();
        }

        public static IPAddress[] GetHostAddresses(string host) {
            return GetHostAddressesAsync(host).GetAwaiter().GetResult();
        }

        private static Task<IPAddress[]> GetHostAddressesAsync(string host) {
            lock (cache) {
                KeyValuePair<DateTime, IPAddress[]> entry;
                // An entry 59 seconds old is served; at 60 seconds the host is looked up again.
                if (cache.TryGetValue(host, out entry) && DateTime.UtcNow - entry.Key < Lifetime)
                    return Task.FromResult(entry.Value);
            }
            // The lookup runs outside the lock, so parallel misses on one host all resolve and the
            // last answer wins. A failed lookup rethrows and caches nothing.
            return Dns.GetHostAddressesAsync(host).ContinueWith(t => {
                var addresses = t.GetAwaiter().GetResult();
                lock (cache) cache[host] = new KeyValuePair<DateTime, IPAddress[]>(DateTime.UtcNow, addresses);
                return addresses;
            });
        }
    }
}
