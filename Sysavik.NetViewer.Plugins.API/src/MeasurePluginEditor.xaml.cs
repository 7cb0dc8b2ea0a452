using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.API {
    /// <summary>
    /// The item order follows MeasureType: Current, Delta, Speed.
    /// </summary>
    public partial class MeasurePluginEditor : UserControl, IPluginEditor {
        public MeasurePluginEditor() {
            InitializeComponent();
        }

        public void Init(ScannerOptions options) {
            // The index is the enum value, so the item order must match MeasureType.
            edMeasure.SelectedIndex = (int)options.Measure;
        }

        public void Apply(ScannerOptions options) {
            // No selection (-1) falls back to Current.
            options.Measure = edMeasure.SelectedIndex < 0 ? MeasureType.Current : (MeasureType)edMeasure.SelectedIndex;
        }
    }
}
