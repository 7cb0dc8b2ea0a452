using System;
using System.Linq;
using System.Windows.Forms;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.DriveFreeSpace;
using Sysavik.NetViewer.Plugins.WMI;

namespace Sysavik.NetViewer
{
    /// <summary>
    /// editor-example [--ok] [Name=Value ...]: shows the plug-in's first editor filled from the
    /// settings; OK applies it and prints what Save writes. --ok presses OK at once.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var settings = new SettingsStore();
            foreach (var arg in args.Where(a => a.IndexOf('=') > 0))
                settings.Values[arg.Substring(0, arg.IndexOf('='))] = arg.Substring(arg.IndexOf('=') + 1);
            var plugin = new DriveFreeSpacePlugin { Translation = new Translation() };
            ScannerOptions options = plugin.LoadOptions(settings);
            // The first editor of GetEditors; the iterator itself also names the API's WPF
            // GeneralPluginEditor, which Mono cannot load, so the editor is made here.
            IPluginEditor editor = new DriveFreeSpacePluginEditor();
            editor.Init(options);

            var form = new Form { Text = plugin.Name, Width = 480, Height = 160 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var control = (Control)editor;
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            if (args.Contains("--ok"))
                form.Shown += (sender, e) => ok.PerformClick();
            if (form.ShowDialog() != DialogResult.OK)
                return;
            editor.Apply(options);
            var written = new SettingsStore();
            options.Save(written);
            foreach (var pair in written.Values)
                Console.WriteLine(pair.Key + "=" + pair.Value);
        }
    }
}
