using System.Windows.Controls;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Memory
{
    /// <summary>
    /// The item order follows MemoryMeasure: Free, Used, FreeInPercentage, UsedInPercentage.
    /// </summary>
    public partial class MemoryPluginEditor : UserControl, IPluginEditor
    {
        public MemoryPluginEditor()
        {
            InitializeComponent();
        }

        public void Init(ScannerOptions options)
        {
            // Options must be MemoryOptions; the index is the enum value, matching the item order.
            edMemoryMeasure.SelectedIndex = (int)((MemoryOptions)options).MemoryMeasure;
        }

        public void Apply(ScannerOptions options)
        {
            var o = (MemoryOptions)options;
            // No selection (-1) falls back to Free.
            o.MemoryMeasure = edMemoryMeasure.SelectedIndex < 0 ? MemoryMeasure.Free : (MemoryMeasure)edMemoryMeasure.SelectedIndex;
        }
    }
}
