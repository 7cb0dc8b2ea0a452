/*
 * Registers the ping check with the host: it loads response-time options and builds a PingScanner
 * per address, passing only the address, options, callback and user object, so the login and
 * attribute arguments go unused.
 */
using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.ICMP
{
    public class PingPlugin: Plugin
    {
        public override string Name { get { return "Ping"; } }

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new ResponseTimeOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            // The cast only succeeds when the options came from LoadOptions above or are otherwise
            // a ResponseTimeOptions.
            return new PingScanner(address, (ResponseTimeOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            yield return new GeneralPluginEditor();
        }
    }
}
