using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins
{
    /// <summary>
    /// The plug-ins found in the assemblies beside the program (anv_*.dll), by name.
    /// </summary>
    internal static class PluginRegistry
    {
        /// <summary>
        /// Loaded once, on first use.
        /// </summary>
        private static readonly Lazy<Dictionary<string, Plugin>> plugins = new Lazy<Dictionary<string, Plugin>>(Load);

        public static IEnumerable<Plugin> All => plugins.Value.Values;

        /// <summary>
        /// The plug-in of that name, or null.
        /// </summary>
        public static Plugin Find(string name)
        {
            // A null name is looked up as "", so Find never throws on null.
            plugins.Value.TryGetValue(name ?? "", out var plugin);
            return plugin;
        }

        private static Dictionary<string, Plugin> Load()
        {
            // Names are case-insensitive, so "snmp" finds "SNMP".
            var result = new Dictionary<string, Plugin>(StringComparer.OrdinalIgnoreCase);
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "anv_*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // The WPF editors don't load without WPF; the plug-in classes do.
                    types = e.Types;
                }
                catch (Exception)
                {
                    // A file that cannot be loaded is skipped.
                    continue;
                }
                foreach (var type in types)
                {
                    // e.Types holds null for each class that failed to load.
                    if (type != null && type.IsSubclassOf(typeof(Plugin)) && !type.IsAbstract)
                    {
                        var plugin = (Plugin)Activator.CreateInstance(type);
                        plugin.Translation = new Translation();
                        // If two plug-ins share a name, the one found later replaces the earlier.
                        result[plugin.Name] = plugin;
                    }
                }
            }
            return result;
        }
    }
}
