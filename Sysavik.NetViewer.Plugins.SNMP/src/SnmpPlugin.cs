/*
 * Entry point that exposes the SNMP scanner to the host. It names the plugin, builds SnmpOptions
 * from a loader, creates SnmpScanner instances and yields four editors in a fixed order.
 */
using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.SNMP
{
    public class SnmpPlugin : Plugin
    {
        public override string Name
        {
            get
            {
                return "SNMP";
            }
        }

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new SnmpOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            // Login and attributes are not used; options must be an SnmpOptions or the cast
            // throws.
            return new SnmpScanner(address, (SnmpOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            yield return new SnmpPluginEditor();
            yield return new MeasurePluginEditor();
            yield return new ValuePluginEditor();
            yield return new GeneralPluginEditor();
        }
    }
}
