/*
 * Defines the "ARP" plugin. Its options come from the host loader as response-time options, and it
 * builds one ArpScanner per address, ignoring any login and attributes. It offers a single general
 * editor.
 */
using Sysavik.NetViewer.Plugins.API;
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.ARP;

public class ArpPlugin : Plugin
{
    public override string Name => "ARP";

    public override ScannerOptions? LoadOptions(IOptionsLoader loader) => new ResponseTimeOptions(loader);

    public override Scanner CreateScanner(string address, Login? login, Dictionary<string, string>? attributes,
        ScannerOptions? options, ScanCompletedCallback callback, object? userObject) =>
        new ArpScanner(address, (ResponseTimeOptions?)options, callback, userObject);

    public override IEnumerable<IPluginEditor> GetEditors()
    {
        yield return new GeneralPluginEditor();
    }
}
