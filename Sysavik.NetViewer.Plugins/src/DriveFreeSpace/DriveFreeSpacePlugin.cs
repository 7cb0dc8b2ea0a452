/*
 * Registers the drive free space check as a plugin that needs a login. It supplies the matching
 * options type and editors. It also builds a DriveFreeSpaceScanner for an address, passing through
 * the login, options, callback and user object.
 */
using System.Collections.Generic;

using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.WMI;

namespace Sysavik.NetViewer.Plugins.DriveFreeSpace
{
    /// <summary>
    /// Drive free space plugin.
    /// </summary>
    public class DriveFreeSpacePlugin : Plugin
    {
        public override string Name => "DriveFreeSpace";

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new DriveFreeSpaceOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            // The cast expects the options produced by LoadOptions above; any other ScannerOptions
            // type throws InvalidCastException. The attributes dictionary is not used.
            return new DriveFreeSpaceScanner(address, login, (DriveFreeSpaceOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            // The drive-specific editor is yielded before the general one.
            yield return new DriveFreeSpacePluginEditor();
            yield return new GeneralPluginEditor();
        }

        public override bool IsLoginRequired => true;
    }
}
