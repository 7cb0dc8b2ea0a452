using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    public class WolTests
    {
        private static string Wol(params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "wol.dll"));
            foreach (var arg in args)
                info.ArgumentList.Add(arg);
            using var process = Process.Start(info);
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        [Fact]
        public void SendsTheMagicPacket()
        {
            using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
            // The MAC mixes ':' and '-' separators, no separator and both cases; all of it must
            // parse to the same six bytes.
            string output = Wol("-h:127.0.0.1", "-p:" + port, "00:1a:2B-3c4d5e");
            Assert.Contains("packet sent successfully", output);

            var from = new IPEndPoint(IPAddress.Any, 0);
            byte[] packet = listener.Receive(ref from);
            // 6 bytes of 0xFF plus 16 copies of the 6-byte MAC: 6 + 16 × 6 = 102.
            Assert.Equal(102, packet.Length);
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E }, packet[..12]);
            // The last copy fills bytes 96 to 101 and must match the first.
            Assert.Equal(packet[6..12], packet[96..102]);
        }

        [Fact]
        public void ReportsUsageAndBadArguments()
        {
            string usage = Wol();
            Assert.Contains("Usage: wol.exe", usage);
            Assert.Contains("Copyright", usage);
            Assert.StartsWith("Wrong MAC address: 00-11", Wol("00-11"));
            // 70000 is above the largest port, 65535.
            Assert.StartsWith("Wrong port number: 70000", Wol("-p:70000", "001122334455"));
        }
    }
}
