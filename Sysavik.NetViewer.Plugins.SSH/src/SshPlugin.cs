/*
 * Connects the SSH scanner to the host: it builds SshOptions through the host's options loader,
 * creates one SshScanner per target with those options, and supplies three editors to show them.
 */
using Sysavik.NetViewer.Plugins.API;
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.SSH
{
    /// <summary>
    /// Defines the loader for a plugin.
    /// </summary>
    /// <remarks>
    /// Do not modify implementation methods if not sure.
    /// </remarks>
    public class SshPlugin : Plugin
    {
        public override string Name => "SSH";

        #region Options
        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new SshOptions(loader);
        }
        #endregion

        #region Scanner
        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes,
            ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            // The cast requires the options to be the SshOptions built by LoadOptions; any other
            // ScannerOptions type throws InvalidCastException.
            return new SshScanner(address, login, attributes, (SshOptions)options, callback, userObject);
        }
        #endregion

        #region Editor
        public override IEnumerable<IPluginEditor> GetEditors()
        {
            yield return new SshPluginEditor();
            yield return new ValuePluginEditor();
            yield return new GeneralPluginEditor();
        }
        #endregion

        /// <summary>
        /// The scanner always reads the user and password from Login, so a login must be supplied.
        /// </summary>
        public override bool IsLoginRequired => true;
    }
}
