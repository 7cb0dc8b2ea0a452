/*
 * Collects the ODBC data source names registered on the machine and for the current user, for the
 * editor's connection-string drop-down. The two registry scans run independently and their results
 * are merged. Names already found under the machine hive win, and the combined list comes back
 * sorted.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Sysavik.NetViewer.Plugins.SQL
{
    public static class DsnUtils
    {
        /// <summary>
        /// Walks Software\ODBC\ODBC.INI\ODBC Data Sources under the given hive and adds every value
        /// name there to the collection. If any key on that path is missing, the collection is left
        /// unchanged.
        /// </summary>
        private static void Fill(RegistryKey reg, ICollection<string> collection)
        {
            reg = reg.OpenSubKey("Software");
            if (reg != null)
            {
                reg = reg.OpenSubKey("ODBC");
                if (reg != null)
                {
                    reg = reg.OpenSubKey("ODBC.INI");
                    if (reg != null)
                    {
                        reg = reg.OpenSubKey("ODBC Data Sources");
                        if (reg != null)
                        {
                            string[] val = reg.GetValueNames();
                            foreach (string s in val)
                            {
                                collection.Add(s);
                            }
                        }
                    }
                }
            }
            // Any error while closing the key is swallowed, so a scan that already filled the
            // collection is not lost.
            try
            {
                if (reg != null)
                    reg.Close();
            }
            catch
            {
            }
        }

        private static HashSet<string> GetSystemDataSourceNames()
        {
            HashSet<string> names = new HashSet<string>();
            Fill(Registry.LocalMachine, names);
            return names;
        }

        private static HashSet<string> GetUserDataSourceNames()
        {
            HashSet<string> names = new HashSet<string>();
            Fill(Registry.CurrentUser, names);
            return names;
        }

        /// <summary>
        /// HashSet uses case-sensitive comparison, so a user DSN "Sales" and a machine DSN "sales"
        /// both appear in the result.
        /// </summary>
        public static List<string> GetAllDataSourceNames()
        {
            HashSet<string> system = GetSystemDataSourceNames();
            HashSet<string> user = GetUserDataSourceNames();

            List<string> result = new List<string>(system);
            foreach (string s in user)
            {
                if (!system.Contains(s))
                    result.Add(s);
            }

            // Sorting puts the machine and user names into a single alphabetical order instead of
            // keeping the two groups apart.
            result.Sort();
            return result;
        }
    }
}
