/*
 * Edits the OID and port held in SnmpTrapOptions. Init copies the option values into the controls,
 * and Apply writes them back with the OID trimmed. The port's change handler is detached while
 * Init loads the values and is reattached at the end, with UpdateState called explicitly in
 * between. UpdateState enables the reset button only when the port differs from the default.
 */
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.SNMP;
using System.Windows;
using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.SnmpTrap
{
    public partial class SnmpTrapPluginEditor : UserControl, IPluginEditor
    {
        private IMibBrowser mibBrowser = null;

        public SnmpTrapPluginEditor()
        {
            InitializeComponent();
        }

        public void Init(ScannerOptions options)
        {
            edPort.ValueChanged -= edPort_ValueChanged;

            var opt = (SnmpTrapOptions)options;
            // The browser is kept for btMibBrowser_Click, so Init must run before that button is
            // clicked, since the field starts null.
            mibBrowser = opt.MibBrowser;
            edOID.Text = opt.Oid;
            Port = opt.Port;
            edPort.MinValue = 0;
            edPort.MaxValue = 65535;
            UpdateState();

            edPort.ValueChanged += edPort_ValueChanged;
        }

        public void Apply(ScannerOptions options)
        {
            var opt = (SnmpTrapOptions)options;
            opt.Oid = edOID.Text.Trim();
            opt.Port = Port;
        }

        private void UpdateState()
        {
            // Reset is only useful when the port differs from DefaultPort, the standard trap port.
            btReset.IsEnabled = Port != SnmpTrapOptions.DefaultPort;
        }

        private void btMibBrowser_Click(object sender, System.EventArgs e)
        {
            OidInfo info = new OidInfo();
            info.OID = edOID.Text;
            // GetOidInfo works on info in place, and the OID is copied back only when it returns
            // true, so a cancelled browse keeps the typed text.
            if (mibBrowser.GetOidInfo(this, info))
                edOID.Text = info.OID;
            edOID.Focus();
        }

        private int Port
        {
            get
			{
				return edPort.Value;
			}
            set
            {
				edPort.Value = value;
			}
		}

        private void edPort_ValueChanged(object sender, RoutedEventArgs e)
        {
            UpdateState();
        }

        private void btReset_Click(object sender, RoutedEventArgs e)
        {
            edPort.Value = SnmpTrapOptions.DefaultPort;
        }
    }
}
