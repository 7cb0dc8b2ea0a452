using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.WMI
{
    /// <summary>
    /// Runs Query in Namespace on the host, with the login for a remote host, flattens each result
    /// object's properties (in WMI's alphabetical order) into props and values, and reports one
    /// value of them with the details from GetDetails.
    /// </summary>
    public abstract class AbstractWmiScanner : Scanner
    {
        /// <summary>
        /// Guards stopwatch, which is non-null only while a scan is running. Whichever of Execute
        /// and Tick sets it to null first reports the result.
        /// </summary>
        private readonly object locker = new object();
        private Stopwatch stopwatch;

        protected AbstractWmiScanner(string address, Login login, Dictionary<string, string> attributes,
            ScannerOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, login, attributes, options, callback, userObject)
        {
        }

        protected abstract string Namespace { get; }

        protected abstract string Query { get; }

        /// <summary>
        /// The details of the result; may change values, which OnCompleted then reads.
        /// </summary>
        protected abstract string GetDetails(List<string> props, List<object> values);

        public override void BeginScan()
        {
            if (string.IsNullOrEmpty(Address))
            {
                OnError(ScanErrors.EmptyAddress);
                return;
            }
            lock (locker)
            {
                // Started before queuing, so the timeout also counts the time spent waiting for a
                // pool thread.
                stopwatch = Stopwatch.StartNew();
            }
            try
            {
                ThreadPool.QueueUserWorkItem(Execute);
            }
            catch (Exception ex)
            {
                OnError(0, ex);
            }
        }

        private void Execute(object state)
        {
            try
            {
                var connection = new ConnectionOptions();
                string host = Host;
                if (IsLocal(host))
                {
                    // WMI takes no login for this machine.
                    host = ".";
                }
                else if (!string.IsNullOrEmpty(Login.User))
                {
                    // Without a user, ConnectionOptions connects with the credentials of this
                    // process.
                    connection.Username = Login.GetFinalUser(Address);
                    connection.SecurePassword = Login.Password;
                }
                // For example, host "srv" and Namespace "root\cimv2" give "\\srv\root\cimv2".
                var scope = new ManagementScope("\\\\" + host + "\\" + Namespace, connection);
                scope.Connect();

                var props = new List<string>();
                var values = new List<object>();
                using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(Query)))
                {
                    // The properties of every result object are appended to the same two lists.
                    // With several objects, names repeat in props; with none, both lists are
                    // empty.
                    foreach (ManagementBaseObject obj in searcher.Get())
                    {
                        foreach (PropertyData property in obj.Properties)
                        {
                            props.Add(property.Name);
                            values.Add(property.Value);
                        }
                    }
                }
                // Called outside the lock, so slow work here does not hold up Tick. Any change it
                // makes to values reaches OnCompleted.
                string details = GetDetails(props, values);
                lock (locker)
                {
                    // Tick has reported a timeout already.
                    if (stopwatch == null)
                        return;
                    stopwatch = null;
                }
                OnCompleted(values, details);
            }
            catch (Exception ex)
            {
                OnError(0, ex);
            }
        }

        private static bool IsLocal(string host)
        {
            // Only these literal forms and the machine name count as local; any other address of
            // this machine is treated as remote.
            return host == "." || host == "localhost" || host == "127.0.0.1" || host == "::1"
                || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        public override void Tick()
        {
            lock (locker)
            {
                // For example, TimeoutSec 10 times out once more than 10000 ms have passed.
                if (stopwatch == null || stopwatch.ElapsedMilliseconds <= Options.TimeoutSec * 1000)
                    return;
                stopwatch = null;
            }
            OnError(ScanErrors.Timeout);
        }
    }
}
