namespace Sysavik.NetViewer.Plugins.Ext;

using Sysavik.NetViewer.Plugins.API;

using Microsoft.Win32;

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

public partial class ExternalPluginEditor : UserControl, IPluginEditor
{
    public ExternalPluginEditor()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Handlers are detached while the controls are filled so that loading does not reset the value
    /// editor's unit and multiplier or move the focus; they are attached again at the end.
    /// </summary>
    public void Init(ScannerOptions options)
    {
        this.cbInactiveByExitCode.Checked -= this.cbInactiveByExitCode_CheckedChanged;
        this.cbInactiveByExitCode.Unchecked -= this.cbInactiveByExitCode_CheckedChanged;
        this.edMeasure.SelectionChanged -= this.edMeasure_SelectionChanged;

        var o = (ExternalOptions)options;
        this.edFile.Text = o.File;
        this.edArguments.Text = o.Arguments;
        this.cbInactiveByExitCode.IsChecked = o.InactiveByExitCode;
        this.edInactiveMinExitCode.Value = o.InactiveMinExitCode;
        this.edInactiveMaxExitCode.Value = o.InactiveMaxExitCode;

        // Index 1 is "Value from output", index 0 is "Execution time"; Apply and UpdateState rely
        // on the same order.
        if (o.ExtractValue)
            this.edMeasure.SelectedIndex = 1;
        else
            this.edMeasure.SelectedIndex = 0;

        this.edValuePrefix.Text = o.ValuePrefix;
        this.edEncoding.Text = o.Encoding;

        this.UpdateState();

        this.cbInactiveByExitCode.Checked += this.cbInactiveByExitCode_CheckedChanged;
        this.cbInactiveByExitCode.Unchecked += this.cbInactiveByExitCode_CheckedChanged;
        this.edMeasure.SelectionChanged += this.edMeasure_SelectionChanged;
    }

    public void Apply(ScannerOptions options)
    {
        var o = (ExternalOptions)options;
        o.File = this.edFile.Text.Trim();
        o.Arguments = this.edArguments.Text.Trim();
        o.InactiveByExitCode = this.cbInactiveByExitCode.IsChecked ?? false;
        // The cast truncates a value outside the int range without an error.
        o.InactiveMinExitCode = (int)this.edInactiveMinExitCode.Value;
        o.InactiveMaxExitCode = (int)this.edInactiveMaxExitCode.Value;
        o.ExtractValue = this.edMeasure.SelectedIndex == 1;
        o.ValuePrefix = this.edValuePrefix.Text.Trim();
        o.Encoding = this.edEncoding.Text.Trim();
    }

    /// <summary>
    /// The chosen file is stored relative to the application directory when it lies under it, and
    /// GetFullFileName resolves it back against that directory.
    /// </summary>
    private void btOpen_Click(object sender, RoutedEventArgs e)
    {
        string s = this.edFile.Text;
        string baseDir = AppDomain.CurrentDomain.BaseDirectory;

        OpenFileDialog d = new OpenFileDialog();
        d.CheckFileExists = true;
        d.Filter = "Executable Files (*.exe; *.bat; *.cmd)|*.exe;*.bat;*.cmd|All Files (*.*)|*.*";
        d.Multiselect = false;
        d.Title = "Choose File";
        d.RestoreDirectory = true;
        d.DefaultExt = "*.exe";

        if (!string.IsNullOrEmpty(s))
        {
            string fn = ExternalPluginUtils.GetFullFileName(baseDir, s);
            d.InitialDirectory = System.IO.Path.GetDirectoryName(fn);
            d.FileName = fn;
        }
        else if (!string.IsNullOrEmpty(baseDir))
        {
            d.InitialDirectory = baseDir;
        }

        var window = Window.GetWindow(this);

        if (d.ShowDialog(window) == true)
        {
            s = ExternalPluginUtils.GetRelationFileName(baseDir, d.FileName);
            this.edFile.Text = s;
        }
    }

    private void cbInactiveByExitCode_CheckedChanged(object sender, RoutedEventArgs e)
    {
        UpdateState();
        if (this.edInactiveMinExitCode.IsEnabled)
            this.edInactiveMinExitCode.Focus();
    }

    /// <summary>
    /// Changing the measure resets the value editor to the unit for that mode and to a multiplier
    /// of 1.
    /// </summary>
    private void edMeasure_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Restore measure unit according to index
        if (this.edMeasure.SelectedIndex == 0)
            ValuePluginEditor.Unit = MeasurementUnit.MSec;
        else
            ValuePluginEditor.Unit = MeasurementUnit.None;

        ValuePluginEditor.Multiplier = 1M;

        this.UpdateState();
    }

    /// <summary>
    /// The exit code range is enabled only while its box is checked; the prefix, encoding and value
    /// editor only while a value is read from output.
    /// </summary>
    private void UpdateState()
    {
        this.panelInactiveByExitCode.IsEnabled = this.cbInactiveByExitCode.IsChecked ?? false;

        bool extractValue = this.edMeasure.SelectedIndex == 1;
        this.lbValuePrefix.IsEnabled = extractValue;
        this.edValuePrefix.IsEnabled = extractValue;
        this.lbEncoding.IsEnabled = extractValue;
        this.edEncoding.IsEnabled = extractValue;
        ValuePluginEditor.IsEnabled = extractValue;
    }

    /// <summary>
    /// Assumes this editor sits directly in a StackPanel; returns null when no ValuePluginEditor is
    /// a sibling, and the callers above then throw.
    /// </summary>
    private ValuePluginEditor ValuePluginEditor
    {
        get
        {
            // Get ValuePluginEditor reference
            foreach (UIElement element in ((StackPanel)Parent).Children)
            {
                if (element is ValuePluginEditor)
                    return (ValuePluginEditor)element;
            }

            return null;
        }
    }
}
