/*
 * Plugs the memory check into the host. Options come from MemoryOptions, each scan runs a
 * MemoryScanner, and two editors are offered.
 */
using Sysavik.NetViewer.Plugins.API;
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.Memory
{
    public class MemoryPlugin : Plugin
    {
        public override string Name => "Memory";

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new MemoryOptions(loader);
        }

        public override Scanner CreateScanner(
            string address,
            Login login,
            Dictionary<string, string> attributes,
            ScannerOptions options,
            ScanCompletedCallback callback,
            object userObject
        )
        {
            // The options must be the MemoryOptions built by LoadOptions, because any other
            // ScannerOptions type throws InvalidCastException at this cast.
            return new MemoryScanner(
                address,
                login,
                (MemoryOptions) options,
                callback,
                userObject
            );
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            // Editors are yielded lazily, memory-specific first, with new instances on every
            // enumeration.
            yield return new MemoryPluginEditor();
            yield return new GeneralPluginEditor();
        }

        public override bool IsLoginRequired => true;
    }
}
