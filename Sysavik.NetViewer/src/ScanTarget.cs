using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins
{
    /// <summary>
    /// One address to scan with one plug-in and its settings.
    /// </summary>
    internal sealed class ScanTarget
    {
        public ScanTarget(string host, ScanTargetInfo info)
        {
            this.Host = host;
            this.Info = info;
        }

        public string Host { get; }

        public ScanTargetInfo Info { get; }
    }

    /// <summary>
    /// Names the plug-in of a target and holds the settings that its options are loaded from.
    /// </summary>
    internal sealed class ScanTargetInfo
    {
        private readonly string pluginId;
        private readonly IOptionsLoader settings;

        public ScanTargetInfo(string pluginId, IOptionsLoader settings)
        {
            this.pluginId = pluginId;
            this.settings = settings;
        }

        public string GetPluginId()
        {
            return this.pluginId;
        }

        public Plugin FindPlugin()
        {
            return PluginRegistry.Find(this.pluginId);
        }

        public ScannerOptions GetParameters()
        {
            return this.FindPlugin().LoadOptions(this.settings);
        }
    }
}
