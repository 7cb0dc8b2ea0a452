using System;
using System.Net;
using System.Security;

namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    /// <summary>
    /// Settings shared by every scanner. Save writes only what differs from the defaults, so a
    /// missing setting loads back as its default.
    /// </summary>
    public abstract class ScannerOptions {
        public const int DefaultTimeoutSec = 5;

        protected ScannerOptions(IOptionsLoader loader) {
            TimeoutSec = loader.GetIntDef("TimeoutSec", DefaultTimeoutSec);
            Unit = ParseEnum(loader.GetStringDef("Unit", ""), DefaultUnit);
            Operation = ParseEnum(loader.GetStringDef("Operation", ""), DefaultOperation);
            Measure = ParseEnum(loader.GetStringDef("Measure", ""), MeasureType.Current);
            Multiplier = loader.GetDecimalDef("Multiplier", 1M);
            ExtractValue = loader.GetBoolDef("ExtractValue", false);
            ValuePrefix = loader.GetStringDef("ValuePrefix", "");
        }

        public virtual void Save(IOptionsWriter writer) {
            if (TimeoutSec != DefaultTimeoutSec)
                writer.SetInt("TimeoutSec", TimeoutSec);
            if (Unit != DefaultUnit)
                writer.SetString("Unit", Unit.ToString());
            if (Operation != DefaultOperation)
                writer.SetString("Operation", Operation.ToString());
            if (Measure != MeasureType.Current)
                writer.SetString("Measure", Measure.ToString());
            if (Multiplier != 1M)
                writer.SetDecimal("Multiplier", Multiplier);
            if (ExtractValue)
                writer.SetBool("ExtractValue", ExtractValue);
            if (!string.IsNullOrEmpty(ValuePrefix))
                writer.SetString("ValuePrefix", ValuePrefix);
        }

        protected virtual MeasurementUnit DefaultUnit => MeasurementUnit.None;
        protected virtual ScannerOperation DefaultOperation => ScannerOperation.First;

        public int TimeoutSec { get; set; }
        public MeasurementUnit Unit { get; set; }
        public ScannerOperation Operation { get; set; }
        public MeasureType Measure { get; set; }
        public decimal Multiplier { get; set; }
        public bool ExtractValue { get; set; }
        public string ValuePrefix { get; set; }

        /// <summary>
        /// Set by the host while its wizard shows the editors; never saved.
        /// </summary>
        public bool IsWizard { get; set; }
        /// <summary>
        /// The host's proxy settings, handed in by the host; never saved.
        /// </summary>
        public ProxyOptions Proxy { get; set; }

        // Names that are not members of the enum, such as the legacy "HundredMkSec", give the default.
        private static T ParseEnum<T>(string s, T def) where T : struct {
            T value;
            if (!string.IsNullOrEmpty(s) && !char.IsDigit(s[0]) && s[0] != '-' && Enum.TryParse(s, false, out value))
                return value;
            return def;
        }
    }

    //=======================================================================
    public class ProxyOptions {
        public string Address { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public SecureString Password { get; set; }

        public WebProxy CreateWebProxy() {
            var proxy = new WebProxy(Address, Port);
            if (!string.IsNullOrEmpty(User))
                proxy.Credentials = new NetworkCredential(User, Password);
            return proxy;
        }
    }

    //=======================================================================
    /// <summary>
    /// The host's MIB browser, handed in through the options.
    /// </summary>
    public interface IMibBrowser {
        /// <summary>
        /// Shows the browser over owner, starting at info.OID; returns whether the user picked an
        /// OID, whose name and type are then in info.
        /// </summary>
        bool GetOidInfo(object owner, OidInfo info);
    }

    public class OidInfo {
        public string OID { get; set; }
        public string Type { get; set; }
    }
}
