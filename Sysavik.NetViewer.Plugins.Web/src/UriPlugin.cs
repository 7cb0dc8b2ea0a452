/*
 * Registers the "URI" check type: options are loaded as UriOptions, each target gets its own
 * UriScanner, and three editors are offered for configuring it.
 */
using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Web
{
    public class UriPlugin : Plugin
    {
        public override string Name => "URI";

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new UriOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login? login, Dictionary<string, string> attributes,
            ScannerOptions options, ScanCompletedCallback callback, object? userObject)
        {
            // The cast requires options produced by LoadOptions above; the attributes argument is
            // not passed on.
            return new UriScanner(address, login, (UriOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            yield return new UriPluginEditor();
            yield return new ValuePluginEditor();
            yield return new GeneralPluginEditor();
        }

        public override bool IsLoginRequired => true;
    }
}
