using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.API {
    public partial class GeneralPluginEditor : UserControl, IPluginEditor {
        public GeneralPluginEditor() {
            InitializeComponent();
        }

        /// <summary>
        /// Init and Apply copy the same field both ways, so applying unchanged keeps TimeoutSec.
        /// </summary>
        public void Init(ScannerOptions options) {
            edTimeout.Value = options.TimeoutSec;
        }

        public void Apply(ScannerOptions options) {
            options.TimeoutSec = edTimeout.Value;
        }
    }
}
