/*
 * Defines an SNMP trap plugin that supplies options and editors but no scanner. Options come from
 * the loader through SnmpTrapOptions. CreateScanner always throws NotSupportedException, so this
 * plugin can only be configured, not scanned.
 */
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.SNMP;
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.SnmpTrap
{
    public class SnmpTrapPlugin : Plugin
    {
        public override string Name
        {
            get { return "SNMP Trap"; }
        }

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new SnmpTrapOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            // Editors are yielded lazily in this order: trap settings first, then the shared value
            // editor.
            yield return new SnmpTrapPluginEditor();
            yield return new ValuePluginEditor();
        }
    }
}
