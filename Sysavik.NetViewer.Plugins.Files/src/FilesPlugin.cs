/*
 * Entry point for the files scanner: it builds FilesOptions from stored settings, creates a
 * FilesScanner from them, and offers the files editor followed by the general editor.
 */
using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Files
{
    public class FilesPlugin : Plugin
    {
        public override string Name => "Files";

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new FilesOptions(loader);
        }

        /// <summary>
        /// The options must be the FilesOptions produced by LoadOptions, or the cast throws; the
        /// attributes are not passed on.
        /// </summary>
        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes,
             ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            return new FilesScanner(address, login, (FilesOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            yield return new FilesPluginEditor();
            yield return new GeneralPluginEditor();
        }

        public override bool IsLoginRequired => true;
    }
}
