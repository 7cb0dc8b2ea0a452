/*
 * Plugs the SQL check into the host: it names the plugin, builds its options from stored settings
 * and creates a scanner per target. It supplies three option editor pages and requires a login.
 * The scanner depends on the options object coming from LoadOptions, which is why CreateScanner
 * can cast without checking.
 */
namespace Sysavik.NetViewer.Plugins.SQL
{
    using API;
    using System.Collections.Generic;

    public class SqlPlugin : Plugin
    {
        public override string Name
        {
            get
            {
                return "SQL";
            }
        }

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new SqlOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes,
            ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            // The cast throws unless the options came from this plugin's LoadOptions.
            return new SqlScanner(address, login, attributes, (SqlOptions)options, callback, userObject);
        }

        /// <summary>
        /// Returns the editor pages in the order they are yielded, with the SQL-specific page
        /// first.
        /// </summary>
        public override IEnumerable<IPluginEditor> GetEditors()
        {
            yield return new SqlPluginEditor();
            yield return new ValuePluginEditor();
            yield return new GeneralPluginEditor();
        }

        /// <summary>
        /// Returning true means a Login is requested. The scanner still uses integrated or OS
        /// authentication when its user name is empty.
        /// </summary>
        public override bool IsLoginRequired
        {
            get
            {
                return true;
            }
        }
    }
}
