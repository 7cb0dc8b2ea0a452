// Part of the WMI stand-in: a small WQL reader, SELECT props FROM class [WHERE conditions] with
// =, IS [NOT] NULL, AND and OR.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal static class Wql
    {
        private static readonly Regex Select = new Regex(@"^\s*select\s+(.+?)\s+from\s+(\w+)(?:\s+where\s+(.+))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public static List<ManagementBaseObject> Run(string ns, string query)
        {
            var match = Select.Match(query);
            if (!match.Success)
                throw new ManagementException("Invalid query.");
            var rows = Machine.GetClass(ns, match.Groups[2].Value);
            var tokens = match.Groups[3].Success ? Tokenize(match.Groups[3].Value) : null;
            var result = new List<ManagementBaseObject>();
            foreach (var row in rows)
            {
                if (tokens != null)
                {
                    int pos = 0;
                    bool keep = Or(tokens, ref pos, row);
                    if (pos != tokens.Count)
                        throw new ManagementException("Invalid query.");
                    if (!keep)
                        continue;
                }
                var selected = new SortedDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var name in match.Groups[1].Value.Split(','))
                {
                    string prop = name.Trim();
                    if (prop == "*")
                    {
                        foreach (var pair in row)
                            selected[pair.Key] = pair.Value;
                    }
                    else if (row.ContainsKey(prop))
                    {
                        selected[Canonical(row, prop)] = row[prop];
                    }
                    else
                    {
                        throw new ManagementException("Invalid query.");
                    }
                }
                result.Add(new ManagementBaseObject(selected));
            }
            return result;
        }

        private static string Canonical(Dictionary<string, object> row, string prop)
        {
            foreach (var key in row.Keys)
                if (string.Equals(key, prop, StringComparison.OrdinalIgnoreCase))
                    return key;
            return prop;
        }

        // Words, numbers, '=' and quoted strings; a backslash in a string takes the next character.
        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            for (int i = 0; i < text.Length;)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'' || c == '"')
                {
                    var sb = new StringBuilder("'");
                    for (i++; i < text.Length && text[i] != c; i++)
                    {
                        if (text[i] == '\\' && i + 1 < text.Length)
                            i++;
                        sb.Append(text[i]);
                    }
                    if (i >= text.Length)
                        throw new ManagementException("Invalid query.");
                    i++;
                    tokens.Add(sb.ToString());
                }
                else if (c == '=')
                {
                    tokens.Add("=");
                    i++;
                }
                else
                {
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '=' && text[i] != '\'')
                        i++;
                    tokens.Add(text.Substring(start, i - start));
                }
            }
            return tokens;
        }

        private static bool Is(List<string> tokens, int pos, string word) =>
            pos < tokens.Count && string.Equals(tokens[pos], word, StringComparison.OrdinalIgnoreCase);

        private static bool Or(List<string> tokens, ref int pos, Dictionary<string, object> row)
        {
            bool result = And(tokens, ref pos, row);
            while (Is(tokens, pos, "or"))
            {
                pos++;
                result |= And(tokens, ref pos, row);
            }
            return result;
        }

        private static bool And(List<string> tokens, ref int pos, Dictionary<string, object> row)
        {
            bool result = Condition(tokens, ref pos, row);
            while (Is(tokens, pos, "and"))
            {
                pos++;
                result &= Condition(tokens, ref pos, row);
            }
            return result;
        }

        /// <summary>
        /// Only =, IS [NOT] NULL, AND and OR are read here. WQL also has &lt;, &lt;&gt;, LIKE, NOT
        /// and parentheses, which this stub does not support.
        /// </summary>
        private static bool Condition(List<string> tokens, ref int pos, Dictionary<string, object> row)
        {
            if (pos + 2 >= tokens.Count)
                throw new ManagementException("Invalid query.");
            row.TryGetValue(tokens[pos], out var value);
            if (Is(tokens, pos + 1, "is"))
            {
                bool not = Is(tokens, pos + 2, "not");
                pos += not ? 3 : 2;
                if (!Is(tokens, pos, "null"))
                    throw new ManagementException("Invalid query.");
                pos++;
                return (value == null) != not;
            }
            if (!Is(tokens, pos + 1, "="))
                throw new ManagementException("Invalid query.");
            string literal = tokens[pos + 2];
            pos += 3;
            if (value == null)
                return false;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            // An unquoted literal must match the value's invariant text exactly, so 05 does not
            // match 5 here, though WQL compares numbers by value.
            return literal.StartsWith("'")
                ? string.Equals(text, literal.Substring(1), StringComparison.OrdinalIgnoreCase)
                : text == literal;
        }
    }
}
