/*
 * Shows and edits SshOptions in a WPF control. Init copies each option into its control and Apply
 * writes the controls back, trimming most text fields. Two combo boxes drive the rest:
 * authentication index 1 enables the key-file fields, and measure index 1 enables the
 * value-extraction fields and the sibling ValuePluginEditor. UpdateState and the measure handler
 * reach that editor through the parent Panel, so this control must sit in a Panel that also holds
 * a ValuePluginEditor.
 */
using Sysavik.NetViewer.Plugins.API;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.SSH
{
    /// <summary>
    /// Defines the basic editor layout for this plugin.
    /// </summary>
    /// <remarks>
    /// Feel free to update this part.
    /// </remarks>
    public partial class SshPluginEditor : UserControl, IPluginEditor
    {
        public SshPluginEditor()
        {
            InitializeComponent();
        }

        public void Init(ScannerOptions options)
        {
            // Do not fire changed events, while initializing.
            edMeasure.SelectionChanged -= edMeasure_SelectedIndexChanged;
            edAuthentication.SelectionChanged -= EdAuthentication_SelectedIndexChanged;

            SshOptions pluginOptions = (SshOptions)options;

            edPort.Value = pluginOptions.Port;
            // The range is the 16-bit TCP port space.
            edPort.MinValue = 0;
            edPort.MaxValue = 65535;
            // A stored key path means key authentication (index 1). A null or empty path means
            // password authentication (index 0).
            if (string.IsNullOrEmpty(pluginOptions.PrivateKeyFile))
                edAuthentication.SelectedIndex = 0;
            else
                edAuthentication.SelectedIndex = 1;
            edPrivateKeyFile.Text = pluginOptions.PrivateKeyFile;
            // The PasswordBox needs plain text, and Apply converts it back to a SecureString.
            edKeyPassPhrase.Password = SecureStringUtils.ToString(pluginOptions.KeyFilePassword);
            edCommands.Text = pluginOptions.Command;
            // Index 1 extracts a value from the command output, and index 0 measures response
            // time.
            if (pluginOptions.ExtractValue)
                edMeasure.SelectedIndex = 1;
            else
                edMeasure.SelectedIndex = 0;
            edValuePrefix.Text = pluginOptions.ValuePrefix;
            edEncoding.Text = pluginOptions.Encoding;

            // Update control states after Init
            UpdateState();

            // Restore events after initialize
            edMeasure.SelectionChanged += edMeasure_SelectedIndexChanged;
            edAuthentication.SelectionChanged += EdAuthentication_SelectedIndexChanged;
        }

        public void Apply(ScannerOptions options)
        {
            SshOptions pluginOptions = (SshOptions)options;

            pluginOptions.Port = edPort.Value;
            // The path is stored untrimmed, and only for key authentication (index 1): the scanner
            // picks key authentication whenever it is non-empty.
            pluginOptions.PrivateKeyFile = edAuthentication.SelectedIndex == 1 ? edPrivateKeyFile.Text : "";
            // The passphrase is saved whichever authentication is chosen; only the key path is
            // cleared for password authentication.
            pluginOptions.KeyFilePassword = SecureStringUtils.FromString(edKeyPassPhrase.Password);
            // Only the whole block is trimmed, so line breaks between several commands are kept.
            pluginOptions.Command = edCommands.Text.Trim();
            pluginOptions.ExtractValue = edMeasure.SelectedIndex == 1;
            pluginOptions.ValuePrefix = edValuePrefix.Text.Trim();
            pluginOptions.Encoding = edEncoding.Text.Trim();
        }

        private void EdAuthentication_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UpdateState();
            // Focus moves to the key path only after switching to key authentication, which is the
            // only state where it is enabled.
            if (edPrivateKeyFile.IsEnabled)
                edPrivateKeyFile.Focus();
        }

        private void edMeasure_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Response time is shown in milliseconds, while an extracted value has no unit. The
            // multiplier returns to 1 in both cases.
            if (edMeasure.SelectedIndex == 0)
                ValuePluginEditor.Unit = MeasurementUnit.MSec;
            else
                ValuePluginEditor.Unit = MeasurementUnit.None;
            ValuePluginEditor.Multiplier = 1;

            UpdateState();
        }

        /// <summary>
        /// The ValuePluginEditor that the host shows beside this editor in the same panel.
        /// </summary>
        private ValuePluginEditor ValuePluginEditor => ((Panel)Parent).Children.OfType<ValuePluginEditor>().FirstOrDefault();

        private void UpdateState()
        {
            bool isCustom = edAuthentication.SelectedIndex == 1;
            lbPrivateKeyFile.IsEnabled = isCustom;
            edPrivateKeyFile.IsEnabled = isCustom;
            lbKeyPassPhrase.IsEnabled = isCustom;
            edKeyPassPhrase.IsEnabled = isCustom;
            btOpen.IsEnabled = isCustom;

            // Both the prefix and encoding fields and the value editor apply only when a value is
            // extracted.
            bool show = edMeasure.SelectedIndex == 1;
            lbValuePrefix.IsEnabled = show;
            edValuePrefix.IsEnabled = show;
            lbEncoding.IsEnabled = show;
            edEncoding.IsEnabled = show;
            ValuePluginEditor.IsEnabled = show;
        }

        private void btOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.CheckFileExists = true;
            dialog.Multiselect = false;
            dialog.RestoreDirectory = true;
            dialog.Title = "Choose File";

            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            string dir = edPrivateKeyFile.Text;
            // The dialog opens in the folder of the current path with that file preselected. For
            // example, "C:\keys\id_rsa" opens in "C:\keys". With no path it opens in the
            // application's base folder.
            if (!string.IsNullOrEmpty(dir))
            {
                dialog.InitialDirectory = System.IO.Path.GetDirectoryName(dir);
                dialog.FileName = dir;
            }
            else if (!string.IsNullOrEmpty(appDir))
                dialog.InitialDirectory = appDir;

            Window parent = Window.GetWindow(this);
            // ShowDialog returns a nullable bool, and the path changes only on true. Cancelling
            // leaves the text as it was.
            if (dialog.ShowDialog(parent) == true)
                edPrivateKeyFile.Text = dialog.FileName;
        }

    }
}
