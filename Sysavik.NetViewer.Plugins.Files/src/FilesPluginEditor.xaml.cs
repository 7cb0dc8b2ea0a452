/*
 * WPF editor that shows FilesOptions in its controls and writes them back. Init fills the controls
 * from an options object and Apply copies the control values into one; the day-limit panel is
 * enabled only while its check box is ticked.
 */
using System;
using System.Windows;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Files
{
    public partial class FilesPluginEditor : System.Windows.Controls.UserControl, IPluginEditor
    {
        public FilesPluginEditor()
        {
            InitializeComponent();
        }

        public void Init(ScannerOptions options)
        {
            // The handlers are detached while the check box is set from the options, so loading
            // does not move focus; they are attached again after UpdateState.
            cbNotOlder.Checked -= CbNotOlder_CheckedChanged;
            cbNotOlder.Unchecked -= CbNotOlder_CheckedChanged;
            var filesOptions = (FilesOptions)options;
            Measure = filesOptions.Measure;
            edMask.Text = filesOptions.Mask;
            var notOlder = filesOptions.NotOlderDays;
            cbNotOlder.IsChecked = notOlder > 0;
            // With no day limit the box still shows 1, so ticking the check box starts from a
            // usable value.
            edNotOlder.Value = (notOlder > 0) ? notOlder : 1;
            UpdateState();
            cbNotOlder.Checked += CbNotOlder_CheckedChanged;
            cbNotOlder.Unchecked += CbNotOlder_CheckedChanged;
        }

        public void Apply(ScannerOptions options)
        {
            var filesOptions = (FilesOptions)options;
            filesOptions.Measure = Measure;
            filesOptions.Mask = edMask.Text;
            // An unticked check box stores 0, which Save leaves out and the scanner treats as no
            // age limit.
            filesOptions.NotOlderDays = (cbNotOlder.IsChecked == true) ? (int)edNotOlder.Value : 0;
        }

        /// <summary>
        /// Maps the combo box by position: index 0 is Count, 1 TotalSize and 2 ReadSpeed; any other
        /// index reads as Count.
        /// </summary>
        FilesMeasureType Measure {
            get
            {
                switch (edMeasure.SelectedIndex)
                {
                    case 1: return FilesMeasureType.TotalSize;
                    case 2: return FilesMeasureType.ReadSpeed;
                    default: return FilesMeasureType.Count;
                }
            }

            set
            {
                switch (value)
                {
                    case FilesMeasureType.TotalSize:
                        edMeasure.SelectedIndex = 1;
                        break;
                    case FilesMeasureType.ReadSpeed:
                        edMeasure.SelectedIndex = 2;
                        break;
                    default:
                        edMeasure.SelectedIndex = 0;
                        break;
                }
            }
        }

        void UpdateState()
        {
            panelNotOlder.IsEnabled = cbNotOlder.IsChecked == true;
        }

        void CbNotOlder_CheckedChanged(object sender, EventArgs e)
        {
            UpdateState();
            if (edNotOlder.IsEnabled)
                edNotOlder.Focus();
        }
    }
}
