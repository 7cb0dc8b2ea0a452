using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    public static class ScannerUtils {
        /// <summary>
        /// The port of "host:port" or "[v6]:port", else def.
        /// </summary>
        public static int GetPortFromAddressDef(string address, int def) {
            string rest = StripScheme(address);
            int index = rest.LastIndexOf(':');
            // A bare IPv6 address holds colons but no port.
            if (index < 0 || (rest.IndexOf(':') != index && !rest.StartsWith("[")) || rest.LastIndexOf(']') > index)
                return def;
            int port;
            // NumberStyles.None rejects signs and spaces, so "host:-1" gives def.
            if (int.TryParse(rest.Substring(index + 1), NumberStyles.None, CultureInfo.InvariantCulture, out port) && port < 65536)
                return port;
            return def;
        }

        /// <summary>
        /// The host of an address: "http://host:8080/path", "host:25" and "[::1]:25" give host and
        /// ::1.
        /// </summary>
        public static string GetHostFromAddress(string address) {
            if (string.IsNullOrEmpty(address))
                return "";
            // Only a scheme before "://" makes this a URI; one that fails to parse gives "".
            if (address.IndexOf("://", StringComparison.Ordinal) > 0) {
                Uri uri;
                if (!Uri.TryCreate(address, UriKind.Absolute, out uri))
                    return "";
                // Uri.Host keeps the brackets of an IPv6 host; they are trimmed to match the
                // bracketed form below.
                return uri.HostNameType == UriHostNameType.IPv6 ? uri.Host.Trim('[', ']') : uri.Host;
            }
            string host = address;
            if (host.StartsWith("[")) {
                int end = host.IndexOf(']');
                // A '[' without ']' gives "".
                return end > 0 ? host.Substring(1, end - 1) : "";
            }
            int index = host.IndexOf(':');
            // Only a single colon separates a port; a bare IPv6 address is kept whole.
            if (index >= 0 && index == host.LastIndexOf(':'))
                host = host.Substring(0, index);
            return host.Trim();
        }

        private static string StripScheme(string address) {
            if (string.IsNullOrEmpty(address))
                return "";
            int index = address.IndexOf("://", StringComparison.Ordinal);
            if (index > 0) {
                // Drops the scheme and the path, leaving "host:port" for the port search.
                address = address.Substring(index + 3);
                int slash = address.IndexOf('/');
                if (slash >= 0)
                    address = address.Substring(0, slash);
            }
            return address;
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// Replaces %HOST%, %IP%, %USER%, %PASSWORD% and %name% for each attribute name; any other
        /// %field% stays as it is.
        /// </summary>
        public static string ReplaceMacros(string text, string address, Login login, Dictionary<string, string> attributes) {
            return ReplaceMacros(text, (field, sb) => {
                // Field names match in any case, so %host% works too; these four win over
                // attributes of the same name.
                switch (field.ToUpperInvariant()) {
                    case "HOST":
                        sb.Append(GetHostFromAddress(address));
                        return true;
                    case "IP":
                        sb.Append(GetIP(address));
                        return true;
                    case "USER":
                        // Without a login %USER% and %PASSWORD% stay as written.
                        if (login == null) return false;
                        sb.Append(login.User);
                        return true;
                    case "PASSWORD":
                        if (login == null) return false;
                        sb.Append(SecureStringUtils.ToString(login.Password));
                        return true;
                }
                if (attributes != null) {
                    foreach (var pair in attributes) {
                        // The first attribute whose name matches is used.
                        if (string.Equals(pair.Key, field, StringComparison.OrdinalIgnoreCase)) {
                            sb.Append(pair.Value);
                            return true;
                        }
                    }
                }
                return false;
            });
        }

        public static string ReplaceMacros(string text, MacroProcessorCallback processor) {
            if (string.IsNullOrEmpty(text) || text.IndexOf('%') < 0)
                return text;
            var sb = new StringBuilder();
            int pos = 0;
            while (pos < text.Length) {
                int start = text.IndexOf('%', pos);
                int end = start < 0 ? -1 : text.IndexOf('%', start + 1);
                if (end < 0) {
                    sb.Append(text, pos, text.Length - pos);
                    break;
                }
                sb.Append(text, pos, start - pos);
                if (processor(text.Substring(start + 1, end - start - 1), sb)) {
                    pos = end + 1;
                } else {
                    // The second '%' may open the next field.
                    sb.Append('%');
                    pos = start + 1;
                    sb.Append(text, pos, end - pos);
                    // "50% of %HOST%": " of " is no field, so "% of " is copied and the scan goes
                    // on at "%HOST%".
                    pos = end;
                }
            }
            return sb.ToString();
        }

        public static bool ContainsIPMacro(string text) {
            return text != null && text.IndexOf("%IP%", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // The first IPv4 address of the host, else its first address; a scanner that uses the
        // macro has resolved the host through the cache before.
        private static string GetIP(string address) {
            string host = GetHostFromAddress(address);
            IPAddress ip;
            // A literal address skips the lookup.
            if (IPAddress.TryParse(host, out ip))
                return ip.ToString();
            // Blocks the caller while a lookup is made; a host with no address gives "".
            IPAddress[] addresses = DnsCache.GetHostAddresses(host);
            foreach (var a in addresses) {
                if (a.AddressFamily == AddressFamily.InterNetwork)
                    return a.ToString();
            }
            return addresses.Length > 0 ? addresses[0].ToString() : "";
        }

        //-------------------------------------------------------------------
        public static bool Between(long value, long min, long max) {
            // Both ends inclusive: Between(5, 1, 5) is true.
            return value >= min && value <= max;
        }

        /// <summary>
        /// Frees the wait handle of a finished asynchronous call.
        /// </summary>
        public static void Dispose(IAsyncResult asyncResult) {
            if (asyncResult == null)
                return;
            // No exception from reaching or closing the handle escapes.
            try {
                asyncResult.AsyncWaitHandle.Close();
            } catch (Exception) {
            }
        }
    }
}
