/*
 * Declares the contracts between a plugin and its host. It covers typed option reading and writing
 * keyed by name, an editor that takes ScannerOptions in both of its calls, enums for measurement
 * kinds, units, result states and aggregation, and callback delegates.
 */
using System.Security;
using System.Text;

namespace Sysavik.NetViewer.Plugins.API
{
    public interface IOptionsLoader
    {
        #region GetXXXDef methods
        int GetIntDef(string name, int def);
        long GetLongDef(string name, long def);
        decimal GetDecimalDef(string name, decimal def);
        double GetDoubleDef(string name, double def);
        bool GetBoolDef(string name, bool def);
        string GetStringDef(string name, string def);
        /// <summary>
        /// Unlike the other getters, this takes no default and returns the secret as a SecureString
        /// instead of a string.
        /// </summary>
        SecureString GetPassword(string name);
        #endregion
    }

    public interface IOptionsWriter
    {
        #region SetXXX methods
        void SetInt(string name, int value);
        void SetLong(string name, long value);
        void SetDecimal(string name, decimal value);
        void SetDouble(string name, double value);
        void SetBool(string name, bool value);
        void SetString(string name, string value);
        void SetPassword(string name, SecureString value);
        #endregion
    }

    public interface IPluginEditor
    {
        void Init(ScannerOptions options);
        void Apply(ScannerOptions options);
    }

    public enum MeasureType
    {
        Current,
        Delta,
        Speed
    }

    /// <summary>
    /// Members have no explicit values, so their numeric codes follow declaration order, and
    /// inserting a unit shifts the code of every later member.
    /// </summary>
    public enum MeasurementUnit
    {
        None,
        Pieces,
        Bits, KBits, MBits, GBits,
        Bytes, KBytes, MBytes, GBytes,
        BitsPerSec, KBitsPerSec, MBitsPerSec, GBitsPerSec,
        BytesPerSec, KBytesPerSec, MBytesPerSec, GBytesPerSec,
        Hz, KHz, MHz, GHz,
        Celsius, TenthsCelsius,
        Fahrenheit, TenthsFahrenheit,
        Nm, Mkm, Mm, Sm, Dm, M, Km,
        mA, A, mV, V, W, KW, MW, GW,
        NSec, MkSec, MSec, TenMSec, Sec, Min, Hours, Days,
        Percent, TenthsPercent,
        PercentCoefficient,
        dBm, TenthsDBm,
    }

    public enum ResultState
    {
        /// <summary>
        /// The explicit values put Unknown at -1, so the enum's default value 0 is Inactive.
        /// </summary>
        Unknown = -1,
        Inactive = 0,
        Active = 1
    }

    public enum ScannerOperation
    {
        First,
        Last,
        Minimum,
        Maximum,
        Summary,
        Average,
    }

    /// <summary>
    /// userObject passes the caller's own state through to the callback.
    /// </summary>
    public delegate void ScanCompletedCallback(Scanner scanner, ScanResult result, object userObject);
    public delegate bool MacroProcessorCallback(string field, StringBuilder sb);
}
