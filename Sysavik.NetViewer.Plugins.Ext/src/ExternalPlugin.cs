namespace Sysavik.NetViewer.Plugins.Ext;

using Sysavik.NetViewer.Plugins.API;

using System.Collections.Generic;

public class ExternalPlugin : Plugin
{
    public override string Name => "External";

    public override ScannerOptions LoadOptions(IOptionsLoader loader)
    {
        return new ExternalOptions(loader);
    }

    /// <summary>
    /// The options are always cast to ExternalOptions, so they must come from LoadOptions of this
    /// plugin.
    /// </summary>
    public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
    {
        return new ExternalScanner(address, login, attributes, (ExternalOptions)options, callback, userObject);
    }

    /// <summary>
    /// The order here is the order the editors are yielded; ExternalPluginEditor looks up the
    /// ValuePluginEditor among its parent panel's children.
    /// </summary>
    public override IEnumerable<IPluginEditor> GetEditors()
    {
        yield return new ExternalPluginEditor();
        yield return new ValuePluginEditor();
        yield return new GeneralPluginEditor();
    }

    public override bool IsLoginRequired => true;
}
