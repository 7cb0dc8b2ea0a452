/*
 * Holds the settings for a check on one named service, adding a ServiceName to the base scanner
 * options. The name is read from the loader when the object is built, with an empty string as the
 * default. Save writes it back after the base settings.
 */
namespace Sysavik.NetViewer.Plugins.Service
{
    using Sysavik.NetViewer.Plugins.API;

    #region Public Classes

    public class ServiceOptions : ScannerOptions
    {
        #region Public Properties

        public string ServiceName { get; set; }

        #endregion Public Properties

        #region Protected Properties

        protected override MeasurementUnit DefaultUnit => MeasurementUnit.None;

        protected override ScannerOperation DefaultOperation => ScannerOperation.First;

        #endregion Protected Properties

        #region Public Constructors

        public ServiceOptions(IOptionsLoader loader)
            : base(loader)
        {
            ServiceName = loader.GetStringDef("ServiceName", "");
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);

            // An empty or null name is left out of the writer, so a later load falls back to the
            // empty default.
            if (!string.IsNullOrEmpty(ServiceName))
                writer.SetString("ServiceName", ServiceName);
        }

        #endregion Public Methods
    }

    #endregion Public Classes
}
