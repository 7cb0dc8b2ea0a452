/*
 * ValueDecoder turns multi-line "key=value" text into lookup tables that map raw string or integer
 * values to display text. Parse returns the shared Empty instance for null or empty text, and both
 * TryDecode overloads return false when no table was built. Translation is a plain
 * string-to-string dictionary.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.API {
    // pairs of key=value
    public class Translation: Dictionary<string, string> {
        public Translation() {
        }
    }

    // value+translation pairs
    public class ValueDecoder {
        public readonly string Text;
        public static ValueDecoder Empty = new ValueDecoder("");

        // string to string translation
        private readonly Dictionary<string, string> s2s;
        // long to string translation
        private readonly Dictionary<long, string> l2s;

        private ValueDecoder(string text) {
            this.Text = text;
            // Splitting on '\n' alone still works for CRLF text, because Trim below removes the
            // trailing '\r'.
            foreach (var item in Text.Split("\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) {
                var line = item.Trim();
                int index = line.IndexOf('=');
                // Skips lines with no '=' or ending in '=', such as "a=". A line like "=b" passes
                // here but is dropped below for its empty key.
                if (index >= 0 && index != line.Length - 1) {
                    var key = line.Substring(0, index).Trim();
                    var val = line.Substring(index + 1).Trim();
                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(val)) {
                        // Tables are created lazily and stay null if no line is valid.
                        if (s2s == null) s2s = new Dictionary<string, string>();
                        // A repeated key overwrites the earlier entry.
                        s2s[key] = val;
                        // Integer keys are also indexed by number: "42=Ok" maps both "42" and 42
                        // to "Ok", while " 042=Ok" also maps 42.
                        if (long.TryParse(key, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out var l)) {
                            if (l2s == null) l2s = new Dictionary<long, string>();
                            l2s[l] = val;
                        }
                    }
                }
            }
        }
        public static ValueDecoder Parse(string text) {
            if (string.IsNullOrEmpty(text))
                return Empty;
            return new ValueDecoder(text);
        }
        public bool TryDecode(long longValue, out string result) {
            if (l2s != null)
                return l2s.TryGetValue(longValue, out result);
            result = null;
            return false;
        }
        public bool TryDecode(string stringValue, out string result) {
            // Lookup uses the default comparer, so it is case-sensitive.
            if (s2s != null)
                return s2s.TryGetValue(stringValue, out result);
            result = null;
            return false;
        }
    }
}
