/*
 * Exposes the service check as a plugin that requires a login. LoadOptions turns stored settings
 * into ServiceOptions. CreateScanner casts the options it is given back to that type to build a
 * ServiceScanner. It therefore expects options that came from LoadOptions, and any other
 * ScannerOptions subtype makes the cast throw InvalidCastException.
 */
namespace Sysavik.NetViewer.Plugins.Service
{
    using Sysavik.NetViewer.Plugins.API;
    using System.Collections.Generic;

    #region Public Classes

    public class ServicePlugin : Plugin
    {
        #region Public Properties

        public override string Name => "Service";

        public override bool IsLoginRequired => true;

        #endregion Public Properties

        #region Public Methods

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new ServiceOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes,
            ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            // The attributes dictionary is not passed on, because the scanner needs only the
            // address, login, options, callback and user object.
            return new ServiceScanner(address, login, (ServiceOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            // The service-specific editor is yielded before the general one.
            yield return new ServicePluginEditor();
            yield return new GeneralPluginEditor();
        }

        #endregion Public Methods
    }

    #endregion Public Classes
}
