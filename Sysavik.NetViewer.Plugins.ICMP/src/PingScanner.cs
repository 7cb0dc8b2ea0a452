/*
 * Measures an address's round-trip time with a single ICMP echo once the base scanner has resolved
 * the address. The request is sent asynchronously, and the completion handler turns the reply into
 * a success with its time or into an error code and message. Exceptions, whether thrown while
 * sending or reported in the completion, are mapped through the first SocketException found in
 * their chain. The Ping instance lives in a shared field so that either path can dispose it once
 * the scan ends.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.ICMP
{
    public class PingScanner: DnsScanner
    {
        private static readonly byte[] Buffer = Encoding.UTF8.GetBytes("ICMP echo by Sysavik Net Viewer");
        /// <summary>
        /// Volatile because the field is written on the resolve path and read again in the
        /// completion callback, which can run on another thread.
        /// </summary>
        private volatile Ping ping;

        public PingScanner(string address, ResponseTimeOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, options, callback, userObject)
        {
        }

        protected override void OnAddressResolved(IPAddress[] ipAddresses)
        {
            try
            {
                ping = new Ping();
                ping.PingCompleted += PingCompleted;
                // Only the first resolved address is probed; the timeout option is in seconds, so
                // 5 becomes 5000 ms.
                ping.SendAsync(ipAddresses[0], Options.TimeoutSec * 1000, Buffer, null);
            }
            catch (Exception e)
            {
                OnException(e);
                // A failed send never raises PingCompleted, so the Ping must be released here.
                Close();
            }
        }

        private void PingCompleted(object sender, PingCompletedEventArgs e)
        {
            // A cancelled send is reported as a timeout rather than as an exception.
            if (e.Cancelled)
            {
                OnError(ScanErrors.Timeout);
            }
            else if (e.Error != null)
            {
                OnException(e.Error);
            }
            else
            {
                PingReply reply = e.Reply;
                if (reply != null)
                {
                    if (reply.Status == IPStatus.Success)
                    {
                        long time = reply.RoundtripTime;
                        string message = string.Format("Reply from {0}: bytes={1}, time={2}, TTL={3}",
                            reply.Address,
                            (reply.Buffer != null ? reply.Buffer.Length : 0),
                            time,
                            (reply.Options != null ? reply.Options.Ttl : 0));
                        OnSucceeded(time, message);
                    }
                    else
                    {
                        // Non-success statuses are translated by the base class; the message
                        // includes the replying address when one exists.
                        int errorCode = GetIPStatusErrorCode(reply.Status);
                        string message;
                        if (reply.Address != null)
                        {
                            message = string.Format("Reply from {0}: {1}", reply.Address, reply.Status);
                        }
                        else
                        {
                            message = reply.Status.ToString();
                        }
                        OnError(errorCode, message);
                    }
                }
                else
                {
                    // With no reply and no error there is nothing to describe, so error code 0
                    // with an empty message is reported.
                    OnError(0, "");
                }
            }
            // Runs after every outcome, so each completed ping disposes its Ping instance.
            Close();
        }

        private void OnException(Exception cause)
        {
            // Walks the inner-exception chain so a SocketException wrapped by Ping still yields a
            // specific code; the outermost exception is still the one reported.
            for (Exception e = cause; e != null; e = e.InnerException)
            {
                var socketException = e as SocketException;
                if (socketException != null)
                {
                    OnError(GetSocketErrorCode(socketException.SocketErrorCode), cause);
                    return;
                }
            }
            // Code 0 is used when no SocketException appears anywhere in the chain.
            OnError(0, cause);
        }

        private void Close()
        {
            if (ping != null)
            {
                try
                {
                    ping.Dispose();
                    // Clearing the field makes a second Close do nothing, and any exception from
                    // Dispose is ignored.
                    ping = null;
                }
                catch { }
            }
        }
    }
}
