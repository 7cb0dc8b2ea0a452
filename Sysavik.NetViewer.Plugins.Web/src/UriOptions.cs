/*
 * Reads the settings of an HTTP check from an options loader and writes them back in Save. The
 * constructor maps fixed lower-case text values to enum members, and Save writes the same strings,
 * so a saved value reloads unchanged. Save writes a key only when its value differs from the
 * constructor's fallback (None, ConnectionTime, no proxy, validation on). An omitted key therefore
 * reloads to the same default. Base options are saved first, and then these keys are added.
 */
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Web
{
    public enum AuthorizationType
    {
        None,
        Basic,
        ByPassword,
        UseDefaultCredentials
    }

    public enum UriMeasureType
    {
        ConnectionTime,
        StatusCode,
        ContentLength,
        ValueFromContent
    }

    public class UriOptions : ScannerOptions
    {
        public AuthorizationType Authorization { get; set; }
        public UriMeasureType Measure { get; set; }

        /// <summary>
        /// Milliseconds fits the fallback ConnectionTime measure, which the scanner reports as
        /// elapsed request time in ms.
        /// </summary>
        protected override MeasurementUnit DefaultUnit => MeasurementUnit.MSec;

        public bool UseProxy { get; set; }
        public bool ValidateCertificate { get; set; } = true;

        public UriOptions(IOptionsLoader loader) : base(loader)
        {
            var strAuth = loader.GetStringDef("Authorization", "");
            // The match is exact and case-sensitive, so "Basic" or any unknown text yields None
            // rather than an error.
            if (strAuth == "basic")
                Authorization = AuthorizationType.Basic;
            else if (strAuth == "password")
                Authorization = AuthorizationType.ByPassword;
            else if (strAuth == "windows")
                Authorization = AuthorizationType.UseDefaultCredentials;
            else
                Authorization = AuthorizationType.None;

            var strMeas = loader.GetStringDef("Measure", "");
            // Unknown or differently cased text falls back to ConnectionTime.
            if (strMeas == "content-length")
                Measure = UriMeasureType.ContentLength;
            else if (strMeas == "status-code")
                Measure = UriMeasureType.StatusCode;
            else if (strMeas == "value")
                Measure = UriMeasureType.ValueFromContent;
            else
                Measure = UriMeasureType.ConnectionTime;

            UseProxy = loader.GetBoolDef("UseProxy", false);
            // The stored key is "Validate", not the property name, and Save must use the same key.
            ValidateCertificate = loader.GetBoolDef("Validate", true);
        }

        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);
            // None has no case, so no Authorization key is written, and the loader's default
            // brings it back as None.
            switch (Authorization)
            {
                case AuthorizationType.Basic:
                    writer.SetString("Authorization", "basic");
                    break;
                case AuthorizationType.ByPassword:
                    writer.SetString("Authorization", "password");
                    break;
                case AuthorizationType.UseDefaultCredentials:
                    writer.SetString("Authorization", "windows");
                    break;
            }
            // ConnectionTime is omitted the same way and reloads through the constructor's
            // fallback.
            switch (Measure)
            {
                case UriMeasureType.ContentLength:
                    writer.SetString("Measure", "content-length");
                    break;
                case UriMeasureType.StatusCode:
                    writer.SetString("Measure", "status-code");
                    break;
                case UriMeasureType.ValueFromContent:
                    writer.SetString("Measure", "value");
                    break;
            }
            // Only a non-default true is stored.
            if (UseProxy)
                writer.SetBool("UseProxy", UseProxy);
            if (!ValidateCertificate)
                writer.SetBool("Validate", ValidateCertificate);
        }
    }
}
