/*
 * Builds the DNS plugin: it makes response-time options from the loader, creates one DnsScanner
 * per address from those options, and offers one general editor.
 */
using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Dns
{
    public class DnsPlugin : Plugin
    {
        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new ResponseTimeOptions(loader);
        }

        public override string Name => "DNS";

        /// <summary>
        /// The login and attributes are not used, and options must be a ResponseTimeOptions, as
        /// built by LoadOptions.
        /// </summary>
        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes,
            ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            return new DnsScanner(address, (ResponseTimeOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            yield return new GeneralPluginEditor();
        }
    }
}
