using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer
{
    /// <summary>
    /// Settings as Name=Value text, read by the options and written by their Save.
    /// </summary>
    internal sealed class SettingsStore : IOptionsLoader, IOptionsWriter
    {
        /// <summary>
        /// Names are case-insensitive.
        /// </summary>
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A missing or unparsable value gives def. The invariant culture makes parsing the same on
        /// every system locale.
        /// </summary>
        public int GetIntDef(string name, int def) => Values.TryGetValue(name, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : def;
        public long GetLongDef(string name, long def) => Values.TryGetValue(name, out var s) && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : def;
        public decimal GetDecimalDef(string name, decimal def) => Values.TryGetValue(name, out var s) && decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : def;
        public double GetDoubleDef(string name, double def) => Values.TryGetValue(name, out var s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : def;
        /// <summary>
        /// bool.TryParse accepts "True" or "false" in any case, but not "1" or "0".
        /// </summary>
        public bool GetBoolDef(string name, bool def) => Values.TryGetValue(name, out var s) && bool.TryParse(s, out var v) ? v : def;
        public string GetStringDef(string name, string def) => Values.TryGetValue(name, out var s) ? s : def;
        public SecureString GetPassword(string name) => SecureStringUtils.FromString(GetStringDef(name, ""));

        public void SetInt(string name, int value) => Values[name] = value.ToString(CultureInfo.InvariantCulture);
        public void SetLong(string name, long value) => Values[name] = value.ToString(CultureInfo.InvariantCulture);
        public void SetDecimal(string name, decimal value) => Values[name] = value.ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// "R" writes a double that GetDoubleDef reads back as the same value.
        /// </summary>
        public void SetDouble(string name, double value) => Values[name] = value.ToString("R", CultureInfo.InvariantCulture);
        /// <summary>
        /// Writes "True" or "False", which GetBoolDef reads back.
        /// </summary>
        public void SetBool(string name, bool value) => Values[name] = value.ToString();
        public void SetString(string name, string value) => Values[name] = value;
        /// <summary>
        /// The password is kept in Values as plain text.
        /// </summary>
        public void SetPassword(string name, SecureString value) => Values[name] = SecureStringUtils.ToString(value);
    }
}
