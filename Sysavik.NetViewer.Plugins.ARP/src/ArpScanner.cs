/*
 * Once the base scanner resolves an address, this sends an ARP request through the IP Helper
 * SendARP call for the first IPv4 result. It reports the elapsed milliseconds and the MAC address
 * on success, a timeout on failure, or a custom error when no address is IPv4.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.ARP;

public class ArpScanner : DnsScanner
{
    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    public static extern int SendARP(int DestIP, int SrcIP, byte[] pMacAddr, ref uint PhyAddrLen);

    /// <summary>
    /// Reported when resolution yields only non-IPv4 addresses.
    /// </summary>
    private const int IPV4AddressNotFoundError = 50001;
    public ArpScanner(string address, ResponseTimeOptions? options,
        ScanCompletedCallback callback, object? userObject)
        : base(address, options, callback, userObject)
    {
    }

    protected override void OnAddressResolved(IPAddress[] ipAddresses)
    {
        try
        {
            // Runs the blocking SendARP call off the calling thread.
            ThreadPool.QueueUserWorkItem(SendArpRequest, ipAddresses);
        }
        catch (Exception ex)
        {
            OnError(0, ex);
        }
    }

    private void SendArpRequest(object? state)
    {
        try
        {

            foreach (var ipAddress in (IPAddress[])state!)
            {
                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    // Buffer size in, bytes written out; six fits a 48-bit MAC.
                    uint len = 6;
                    var sw = Stopwatch.StartNew();
                    byte[] buffer = new byte[6];
                    // Network-order address bytes packed into an int; a source of 0 lets the
                    // system choose the interface.
                    bool succeeded = SendARP(BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0), 0, buffer, ref len) == 0;
                    sw.Stop();
                    var time = sw.ElapsedMilliseconds;
                    if (succeeded)
                    {
                        // Produces hyphen-separated hex, such as "00-1A-2B-3C-4D-5E".
                        var mac = BitConverter.ToString(buffer);
                        OnSucceeded(time, $"MAC: {mac}");
                    }
                    else
                    {
                        OnError(ScanErrors.Timeout);
                    }

                    // Only the first IPv4 address is probed.
                    return;
                }
            }

            OnError(IPV4AddressNotFoundError, "");
        }
        catch (Exception e)
        {
            OnError(0, e);
        }
    }
}
