/*
 * Reports temperatures read over WMI. LoadOptions builds TemperatureOptions, which default to
 * Celsius and the Maximum operation. CreateScanner hands those options to a TemperatureScanner,
 * and GetEditors offers the unit editor before the general one.
 */
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.WMI {

    public class TemperatureOptions : ScannerOptions {

        public TemperatureOptions(IOptionsLoader loader) : base(loader) {
        }

        protected override MeasurementUnit DefaultUnit {
            get { return MeasurementUnit.Celsius; }
        }

        protected override ScannerOperation DefaultOperation {
            get { return ScannerOperation.Maximum; }
        }
    }

    public class TemperaturePlugin : Plugin {

        public override string Name {
            get { return "Temperature"; }
        }

        public override ScannerOptions LoadOptions(IOptionsLoader loader) {
            return new TemperatureOptions(loader);
        }

        public override Scanner CreateScanner(string address, Login login, System.Collections.Generic.Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject) {
            // The cast needs options made by LoadOptions above, and any other ScannerOptions type
            // throws InvalidCastException. The attributes dictionary is not passed to the scanner.
            return new TemperatureScanner(address, login, (TemperatureOptions) options, callback, userObject);
        }

        public override System.Collections.Generic.IEnumerable<IPluginEditor> GetEditors() {
            yield return new TemperaturePluginEditor();
            yield return new GeneralPluginEditor();
        }

        public override bool IsLoginRequired { get { return true; } }
    }
}
