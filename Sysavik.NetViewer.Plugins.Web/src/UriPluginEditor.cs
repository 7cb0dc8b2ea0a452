/*
 * A WPF editor that shows the options of a URI scanner in form controls and writes them back. Init
 * copies a UriOptions object into the controls, and Apply copies the controls into one; both cast
 * the given options to UriOptions. Two private properties translate between combo box indexes and
 * enum values. A change of measure type resets the unit and multiplier of a sibling
 * ValuePluginEditor, and UpdateState enables the prefix field and that sibling only for
 * value-from-content measures.
 */
using System;
using System.Linq;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Web
{
    /// <summary>
    /// Interaction logic for UriPluginEditor.xaml
    /// </summary>
    public partial class UriPluginEditor : UserControl, IPluginEditor
    {
        public UriPluginEditor()
        {
            InitializeComponent();
        }

        public void Init(ScannerOptions options)
        {
            // The handler is detached while loading so that setting Measure below does not reset
            // the sibling editor's unit and multiplier; it is attached again at the end.
            edMeasure.SelectionChanged -= edMeasure_SelectionChanged;

            var uo = (UriOptions)options;
            Authorization = uo.Authorization;
            cbUseProxy.IsChecked = uo.UseProxy;
            cbValidateCertificate.IsChecked = uo.ValidateCertificate;
            Measure = uo.Measure;
            edValuePrefix.Text = uo.ValuePrefix;
            // UpdateState is called directly because the detached handler will not call it.
            UpdateState();

            edMeasure.SelectionChanged += edMeasure_SelectionChanged;
        }
        public void Apply(ScannerOptions options)
        {
            var uo = (UriOptions)options;
            uo.Authorization = Authorization;
            // An indeterminate (null) check state is stored as false.
            uo.UseProxy = cbUseProxy.IsChecked.GetValueOrDefault();
            uo.ValidateCertificate = cbValidateCertificate.IsChecked.GetValueOrDefault();
            uo.Measure = Measure;
            uo.ValuePrefix = edValuePrefix.Text;
        }


        /// <summary>
        /// Index order must match the combo box items: 0 None, 1 Basic, 2 ByPassword, 3
        /// UseDefaultCredentials. Any other index, including -1 for no selection, reads as None.
        /// </summary>
        private AuthorizationType Authorization
        {
            get
            {
                switch (edAuthentication.SelectedIndex)
                {
                    case 1: return AuthorizationType.Basic;
                    case 2: return AuthorizationType.ByPassword;
                    case 3: return AuthorizationType.UseDefaultCredentials;
                    default: return AuthorizationType.None;
                }
            }
            set
            {
                switch (value)
                {
                    case AuthorizationType.Basic: edAuthentication.SelectedIndex = 1; return;
                    case AuthorizationType.ByPassword: edAuthentication.SelectedIndex = 2; return;
                    case AuthorizationType.UseDefaultCredentials: edAuthentication.SelectedIndex = 3; return;
                    default: edAuthentication.SelectedIndex = 0; return;
                }
            }
        }
        /// <summary>
        /// Index order must match the combo box items: 0 ConnectionTime, 1 StatusCode, 2
        /// ContentLength, 3 ValueFromContent. Unknown indexes read as ConnectionTime.
        /// </summary>
        private UriMeasureType Measure
        {
            get
            {
                switch (edMeasure.SelectedIndex)
                {
                    case 1: return UriMeasureType.StatusCode;
                    case 2: return UriMeasureType.ContentLength;
                    case 3: return UriMeasureType.ValueFromContent;
                    default: return UriMeasureType.ConnectionTime;
                }
            }
            set
            {
                switch (value)
                {
                    case UriMeasureType.StatusCode: edMeasure.SelectedIndex = 1; return;
                    case UriMeasureType.ContentLength: edMeasure.SelectedIndex = 2; return;
                    case UriMeasureType.ValueFromContent: edMeasure.SelectedIndex = 3; return;
                    default: edMeasure.SelectedIndex = 0; return;
                }
            }
        }



        /// <summary>
        /// For example, index 2 gives ContentLength and sets the unit to Bytes, while StatusCode
        /// and ValueFromContent set no unit. The multiplier is reset to 1 on every change.
        /// </summary>
        private void edMeasure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Measure == UriMeasureType.ConnectionTime)
                ValuePluginEditor.Unit = MeasurementUnit.MSec;
            else if (Measure == UriMeasureType.ContentLength)
                ValuePluginEditor.Unit = MeasurementUnit.Bytes;
            else
                ValuePluginEditor.Unit = MeasurementUnit.None;
            ValuePluginEditor.Multiplier = 1;
            UpdateState();
        }

        /// <summary>
        /// The ValuePluginEditor that the host shows beside this editor in the same panel.
        /// </summary>
        private ValuePluginEditor ValuePluginEditor => ((Panel)Parent).Children.OfType<ValuePluginEditor>().FirstOrDefault();

        /// <summary>
        /// This method and the handler require the control to sit in a Panel that also holds a
        /// ValuePluginEditor.
        /// </summary>
        private void UpdateState()
        {
            bool prefixVisible = Measure == UriMeasureType.ValueFromContent;
            lbValuePrefix.IsEnabled = prefixVisible;
            edValuePrefix.IsEnabled = prefixVisible;
            ValuePluginEditor.IsEnabled = prefixVisible;
        }
    }
}
