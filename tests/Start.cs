using System.IO;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Tests
{
    /// <summary>
    /// Runs a job as the start does: plug-in name, address and Name=Value settings.
    /// </summary>
    internal static class Start
    {
        public static ScanResult Run(string plugin, string address, params string[] settings)
        {
            var store = new SettingsStore();
            foreach (var pair in settings)
            {
                int index = pair.IndexOf('=');
                store.Values[pair.Substring(0, index)] = pair.Substring(index + 1);
            }
            return Program.Scan(plugin, address, store);
        }

        /// <summary>
        /// A shell script in a new temporary file.
        /// </summary>
        public static string Script(string body)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sh");
            File.WriteAllText(file, "#!/bin/sh\n" + body + "\n");
            File.SetUnixFileMode(file, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            return file;
        }
    }
}
