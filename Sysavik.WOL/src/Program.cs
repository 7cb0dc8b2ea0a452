/*
 * Sends a Wake-on-LAN packet from the command line. Main reads a port prefix, a host prefix, or
 * any other argument as a MAC address. TryGetIP resolves the host through DNS, and
 * TryParseMacAddress reduces the MAC to six bytes. Without a MAC the program prints usage and
 * stops. Otherwise it applies defaults of port 9 and the broadcast address, and Send builds the
 * 102-byte payload with GetBuffer and sends it once over UDP.
 */
namespace Sysavik.WOL
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    internal class Program
    {
        /// <summary>
        /// Only hex digits are kept, so separators are ignored. For example, "00-1a:2B.3c4D5e"
        /// becomes "001a2B3c4D5e", which gives the bytes 0x00, 0x1A, 0x2B, 0x3C, 0x4D and 0x5E.
        /// </summary>
        private static bool TryParseMacAddress(string s, out byte[] mac)
        {

            StringBuilder builder = new StringBuilder();
            foreach (char c in s)
            {
                if ((c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F') || (c >= '0' && c <= '9'))
                    builder.Append(c);
            }

            // Six bytes need exactly 12 digits, so fewer or more digits fail and leave mac set to
            // null.
            if (builder.Length != 12)
            {
                mac = null;
                return false;
            }

            s = builder.ToString();
            mac = new byte[6];

            // Each pair of digits becomes one byte, and parsing cannot fail here because only hex
            // digits remain.
            for (int i = 0; i < 6; ++i)
                mac[i] = byte.Parse(s.Substring(i * 2, 2), NumberStyles.HexNumber);

            return true;
        }

        static void Main(string[] args)
        {
            // A port of -1 means none was given, so the default is applied after parsing. A later
            // argument of the same kind overwrites an earlier one.
            int port = -1;
            IPAddress host = null;
            byte[] mac = null;

            if (args != null)
            {
                foreach (string arg in args)
                {
                    // Because of the length check, a bare "-p:" is not treated as a port and falls
                    // through to MAC parsing.
                    if (arg.StartsWith("-p:", StringComparison.OrdinalIgnoreCase) && arg.Length > 3)
                    {
                        string s = arg.Substring(3);
                        // Ports 0 to 65535 are accepted, and any other value prints a message and
                        // exits without sending.
                        if (!int.TryParse(s, out port) || port < 0 || port >= 65536)
                        {
                            Console.Out.WriteLine("Wrong port number: " + s);
                            return;
                        }
                    }
                    else if ((arg.StartsWith("-i:", StringComparison.OrdinalIgnoreCase) ||
                             arg.StartsWith("-h:", StringComparison.OrdinalIgnoreCase)) && arg.Length > 3)
                    {
                        string s = arg.Substring(3);
                        if (!TryGetIP(s, out host))
                        {
                            Console.Out.WriteLine("Failed to resolve address: " + s);
                            return;
                        }
                    }
                    else
                    {
                        // Every unrecognised argument is parsed as a MAC, including the -m: form
                        // shown in the usage text. Neither 'm' nor ':' is a hex digit, so that
                        // prefix is dropped.
                        if (!TryParseMacAddress(arg, out mac))
                        {
                            Console.Out.WriteLine("Wrong MAC address: " + arg);
                            return;
                        }
                    }
                }
            }

            // If no valid MAC argument was seen, the usage text is printed instead of sending.
            if (mac == null)
            {
                Console.Out.WriteLine("Sysavik Wake On Lan (WOL) utility");
                Console.Out.WriteLine("Usage: wol.exe -p:<port> -h:<host> -m:<mac>");
                Console.Out.WriteLine("Where:");
                Console.Out.WriteLine("   <port>: number of UDP port, optional, default - 9");
                Console.Out.WriteLine("   <host>: host name or IP address of router, optional, default - broadcast");
                Console.Out.WriteLine("   <mac>: MAC address of destination computer, required");
                Console.Out.WriteLine(GetCopyright());
                Console.Out.WriteLine("https://www.sysavik.com");
                return;
            }

            // The default UDP port is 9.
            if (port < 0)
                port = 9;

            // The default destination is the limited broadcast address 255.255.255.255.
            if (host == null)
                host = IPAddress.Broadcast;

            Send(mac, host, port);
        }

        private static string GetCopyright()
        {
            object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }

        /// <summary>
        /// Resolves a name or literal IP through DNS. It prefers the first IPv4 address and
        /// otherwise takes the first address of any family. If the lookup throws or returns
        /// nothing, it returns false with IPAddress.Any.
        /// </summary>
        private static bool TryGetIP(string s, out IPAddress ip)
        {
            IPAddress[] addresses;

            try
            {
                addresses = Dns.GetHostAddresses(s);
            }
            catch
            {
                ip = IPAddress.Any;
                return false;
            }

            foreach (IPAddress address in addresses)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    ip = address;
                    return true;
                }
            }

            if (addresses.Length > 0)
            {
                ip = addresses[0];
                return true;
            }

            ip = IPAddress.Any;
            return false;
        }

        private static byte[] GetBuffer(byte[] mac)
        {
            // The capacity is exactly 102 bytes: six 0xFF bytes followed by the MAC repeated 16
            // times.
            List<byte> packet = new List<byte>(6 + 16 * 6);

            // Construct data packet as defined by WoL spec
            // http://en.wikipedia.org/wiki/Wake-on-LAN

            for (int i = 0; i < 6; ++i)
                packet.Add(0xFF);

            for (int i = 0; i < 16; ++i)
                packet.AddRange(mac);

            return packet.ToArray();
        }

        private static void Send(byte[] mac, IPAddress ip, int port)
        {
            byte[] buffer = GetBuffer(mac);

            using (UdpClient client = new UdpClient())
            {
                // Sends to a broadcast address are refused unless broadcast is enabled on the
                // socket.
                client.EnableBroadcast = true;
                client.DontFragment = true;

                // Send WoL packet
                client.Send(buffer, buffer.Length, new IPEndPoint(ip, port));

                // Waits 300 ms after the send returns, before the using block closes the socket.
                Thread.Sleep(300);
            }

            Console.Out.WriteLine("Wake On Lan packet sent successfully.");
        }
    }
}
