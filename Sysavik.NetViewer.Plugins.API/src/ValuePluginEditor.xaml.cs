using System;
using System.Globalization;
using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.API {
    public partial class ValuePluginEditor : UserControl, IPluginEditor {
        public ValuePluginEditor() {
            InitializeComponent();
            // Lists every MeasurementUnit value.
            edUnit.ItemsSource = Enum.GetValues(typeof(MeasurementUnit));
        }

        public MeasurementUnit Unit {
            // No selection reads as None.
            get { return edUnit.SelectedItem is MeasurementUnit ? (MeasurementUnit)edUnit.SelectedItem : MeasurementUnit.None; }
            set { edUnit.SelectedItem = value; }
        }

        /// <summary>
        /// Text that is no number reads as 1.
        /// </summary>
        public decimal Multiplier {
            get {
                decimal d;
                // Both directions use the current culture, so "1,5" reads as 1.5 where comma is
                // the decimal mark.
                return decimal.TryParse(edMultiplier.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out d) ? d : 1M;
            }
            set { edMultiplier.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public void Init(ScannerOptions options) {
            Unit = options.Unit;
            Multiplier = options.Multiplier;
        }

        public void Apply(ScannerOptions options) {
            options.Unit = Unit;
            // This value scales the numbers Scanner reports.
            options.Multiplier = Multiplier;
        }
    }
}
