/*
 * Plugs CPU monitoring into the host: it names itself CPU, turns stored settings into CpuOptions,
 * builds a CpuScanner per target, offers its editors and requires a login.
 */
using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.CPU
{
    public class CpuPlugin : Plugin
    {
        public override string Name
        {
            get { return "CPU"; }
        }

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new CpuOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login login,
            Dictionary<string, string> attributes, ScannerOptions options,
            ScanCompletedCallback callback, object userObject)
        {
            // The cast assumes the options came from LoadOptions, otherwise it throws
            // InvalidCastException; the attributes dictionary is not passed on.
            return new CpuScanner(address, login, (CpuOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            // Editors are yielded lazily, the CPU-specific one before the general one.
            yield return new CpuPluginEditor();
            yield return new GeneralPluginEditor();
        }

        public override bool IsLoginRequired
        {
            get { return true; }
        }
    }
}
