using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.SnmpTrap
{
    /// <summary>
    /// The OID whose traps are awaited and the local port they arrive on; the host hands in the
    /// MIB browser.
    /// </summary>
    public class SnmpTrapOptions : ScannerOptions
    {
        public const int DefaultPort = 162;

        public SnmpTrapOptions(IOptionsLoader loader) : base(loader)
        {
            Oid = loader.GetStringDef("Oid", "");
            Port = loader.GetIntDef("Port", DefaultPort);
        }

        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);
            if (!string.IsNullOrEmpty(Oid))
                writer.SetString("Oid", Oid);
            if (Port != DefaultPort)
                writer.SetInt("Port", Port);
        }

        public string Oid { get; set; }

        public int Port { get; set; }

        public IMibBrowser MibBrowser { get; set; }
    }
}
