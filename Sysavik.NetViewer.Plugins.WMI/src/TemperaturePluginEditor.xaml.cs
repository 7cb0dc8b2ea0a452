/*
 * Editor with two radio buttons for the temperature unit. Init shows the stored unit on the
 * buttons and Apply writes the choice back, and both cast the options to TemperatureOptions.
 */
using Sysavik.NetViewer.Plugins.API;
using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.WMI {
    /// <summary>
    /// Interaction logic for TemperaturePluginEditor.xaml
    /// </summary>
    public partial class TemperaturePluginEditor : UserControl, IPluginEditor {
        public TemperaturePluginEditor() {
            InitializeComponent();
        }

        public void Init(ScannerOptions options) {
            TemperatureOptions topt = (TemperatureOptions)options;
            // A stored unit other than Celsius or Fahrenheit leaves both buttons unchecked.
            rbCelsius.IsChecked = (topt.Unit == MeasurementUnit.Celsius);
            rbFahrenheit.IsChecked = (topt.Unit == MeasurementUnit.Fahrenheit);
        }

        public void Apply(ScannerOptions options) {
            TemperatureOptions topt = (TemperatureOptions)options;
            // Anything but a checked Celsius button, including neither button being checked, saves
            // Fahrenheit.
            topt.Unit = rbCelsius.IsChecked == true ? MeasurementUnit.Celsius : MeasurementUnit.Fahrenheit;
        }
    }
}
