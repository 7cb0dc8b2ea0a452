using System.Windows;
using System.Windows.Controls;
using Sysavik.NetViewer.Plugins.API;
using Microsoft.Win32;

namespace Sysavik.NetViewer.Plugins.CPU
{
    /// <summary>
    /// Логика взаимодействия для CpuPluginEditor.xaml
    /// </summary>
    public partial class CpuPluginEditor : System.Windows.Controls.UserControl, IPluginEditor
    {
        public CpuPluginEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Инициализация визуальных компонентов настроек плагина
        /// </summary>
        public void Init(ScannerOptions options)
        {
            // Throws InvalidCastException unless options is a CpuOptions.
            var opts = (CpuOptions) options;
            this.Period = opts.Period;
        }

        /// <summary>
        /// Применение внесенных изменений в визуальных компонентах к объекту настроек 
        /// </summary>
        public void Apply(ScannerOptions options)
        {
            var opts = (CpuOptions) options;
            opts.Period = this.Period;
        }

        /// <summary>
        /// Each CpuPeriod value equals its item index in edPeriod, so the enum members and the
        /// combo box items must stay in the same order.
        /// </summary>
        public CpuPeriod Period {
            get
            {
                // With nothing selected, SelectedIndex is -1, which casts to a CpuPeriod that no
                // member names.
                return (CpuPeriod)edPeriod.SelectedIndex;
            }
            set
            {
                edPeriod.SelectedIndex = (int)value;
            }
        }
    }
}
