/*
 * Editor control that copies an SnmpOptions into its fields in Init and writes them back in Apply.
 * UpdateState shows the community fields for versions before SNMPv3, and the user, authentication
 * and privacy fields for SNMPv3. It chains enabling so that privacy needs authentication and each
 * password needs its protocol. Event handlers are detached during Init, so filling the fields does
 * not trigger UpdateState repeatedly, then attached once at the end. Choosing an OID through the
 * MIB browser also adjusts the unit and multiplier of the ValuePluginEditor in the same parent
 * panel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.SNMP
{
    /// <summary>
    /// Interaction logic for SnmpPluginEditor.xaml
    /// </summary>
    public partial class SnmpPluginEditor : UserControl, IPluginEditor
    {
        private IMibBrowser mibBrowser;

        public SnmpPluginEditor()
        {
            InitializeComponent();
        }

        public void Init(ScannerOptions options)
        {
            // Removing before adding means a second Init never subscribes a handler twice, and
            // while detached, setting the controls below runs no UpdateState.
            edPduType.SelectionChanged -= OnSelectionChanged;
            edVersion.SelectionChanged -= OnSelectionChanged;
            this.edPort.ValueChanged -= new RoutedEventHandler(edPort_ValueChanged);
            this.edAuthentication.SelectionChanged -= OnSelectionChanged;
            this.edPrivacy.SelectionChanged -= OnSelectionChanged;

            SnmpOptions snmpOptions = (SnmpOptions)options;
            this.mibBrowser = snmpOptions.MibBrowser;

            this.edOID.Text = snmpOptions.OidList[0];
            // Combo indexes 0, 1 and 2 stand for SNMPv1, v2 and v3; a version outside these leaves
            // the current selection unchanged.
            switch (snmpOptions.Version)
            {
                case SnmpVersion.SNMPv1:
                    this.edVersion.SelectedIndex = 0;
                    break;
                case SnmpVersion.SNMPv2:
                    this.edVersion.SelectedIndex = 1;
                    break;
                case SnmpVersion.SNMPv3:
                    this.edVersion.SelectedIndex = 2;
                    break;
            }

            PduType = snmpOptions.PduType;

            this.edCommunity.Text = snmpOptions.Community;

            this.Port = snmpOptions.Port;
            this.edUserName.Text = snmpOptions.UserName;
            // Combo indexes are tied directly to the enum values, so the item order in both combos
            // must follow AuthenticationMethod and PrivacyProtocol, and UpdateState treats index 0
            // as no protocol.
            this.edAuthentication.SelectedIndex = (int)snmpOptions.Authentication;
            // SecureStringUtils turns the stored SecureString into the plain text the password box
            // holds; Apply converts it back.
            this.edAuthPassword.Password = SecureStringUtils.ToString(snmpOptions.AuthPassword);
            this.edPrivacy.SelectedIndex = (int)snmpOptions.Privacy;
            this.edPrivacyPassword.Password = SecureStringUtils.ToString(snmpOptions.PrivacyPassword);

            // In wizard mode the OID is fixed, so both the text box and the browser button are
            // disabled.
            if (options.IsWizard)
            {
                this.edOID.IsEnabled = false;
                this.btMibBrowser.IsEnabled = false;
            }

            // Port limits are 0 to 65535, the range of a UDP port number.
            this.edPort.MinValue = 0;
            this.edPort.MaxValue = UInt16.MaxValue;

            // Runs once with every field filled, since the handlers are still detached.
            UpdateState();

            edPduType.SelectionChanged += OnSelectionChanged;
            edVersion.SelectionChanged += OnSelectionChanged;
            this.edPort.ValueChanged += new RoutedEventHandler(edPort_ValueChanged);
            this.edAuthentication.SelectionChanged += OnSelectionChanged;
            this.edPrivacy.SelectionChanged += OnSelectionChanged;
        }

        public void Apply(ScannerOptions options)
        {
            SnmpOptions snmpOptions = (SnmpOptions)options;
            // The list is rebuilt to hold exactly the trimmed OID text, which may be empty.
            snmpOptions.OidList.Clear();
            snmpOptions.OidList.Add(this.edOID.Text.Trim());
            // An index outside 0 to 2 leaves Version as it was.
            switch (this.edVersion.SelectedIndex)
            {
                case 0:
                    snmpOptions.Version = SnmpVersion.SNMPv1;
                    break;
                case 1:
                    snmpOptions.Version = SnmpVersion.SNMPv2;
                    break;
                case 2:
                    snmpOptions.Version = SnmpVersion.SNMPv3;
                    break;
            }
            snmpOptions.PduType = PduType;
            snmpOptions.Community = this.edCommunity.Text.Trim();
            snmpOptions.Port = Port;
            snmpOptions.UserName = this.edUserName.Text.Trim();
            snmpOptions.Authentication = (Security.AuthenticationMethod)this.edAuthentication.SelectedIndex;
            snmpOptions.AuthPassword = SecureStringUtils.FromString(this.edAuthPassword.Password);
            snmpOptions.Privacy = (Security.PrivacyProtocol)this.edPrivacy.SelectedIndex;
            snmpOptions.PrivacyPassword = SecureStringUtils.FromString(this.edPrivacyPassword.Password);
        }

        void UpdateState()
        {
            // Reset is offered only while the port differs from 161.
            btReset.IsEnabled = Port != SnmpOptions.DefaultPort;

            bool bV3 = this.edVersion.SelectedIndex == 2;
            Visibility visibilityV3 = bV3 ? Visibility.Visible : Visibility.Collapsed;
            this.edCommunity.Visibility = bV3 ? Visibility.Collapsed : Visibility.Visible;
            this.lbCommunity.Visibility = bV3 ? Visibility.Collapsed : Visibility.Visible;
            
            this.edUserName.Visibility = visibilityV3;
            this.lbUserName.Visibility = visibilityV3;
            this.edAuthentication.Visibility = visibilityV3;
            this.lbAuthentication.Visibility = visibilityV3;
            this.edAuthPassword.Visibility = visibilityV3;
            this.lbAuthPassword.Visibility = visibilityV3;
            this.edPrivacy.Visibility = visibilityV3;
            this.lbPrivacy.Visibility = visibilityV3;
            this.edPrivacyPassword.Visibility = visibilityV3;
            this.lbPrivacyPassword.Visibility = visibilityV3;

            // Privacy depends on authentication: with index 0 in the authentication combo, privacy
            // and both passwords are disabled even under SNMPv3. For example, v3 with an
            // authentication method chosen and privacy at index 0 enables the auth password and
            // the privacy combo, but not the privacy password.
            bool bAuth = this.edAuthentication.SelectedIndex > 0;
            this.edAuthentication.IsEnabled = bV3;
            this.lbAuthentication.IsEnabled = bV3;
            this.edAuthPassword.IsEnabled = bV3 && bAuth;
            this.lbAuthPassword.IsEnabled = bV3 && bAuth;

            bool bPriv = this.edPrivacy.SelectedIndex > 0;
            this.edPrivacy.IsEnabled = bV3 && bAuth;
            this.lbPrivacy.IsEnabled = bV3 && bAuth;		
            this.edPrivacyPassword.IsEnabled = bV3 && bAuth && bPriv;
            this.lbPrivacyPassword.IsEnabled = bV3 && bAuth && bPriv;
        }

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateState();
        }

        private void btMibBrowser_Click(object sender, RoutedEventArgs e)
        {
            OidInfo oidInfo = new OidInfo();
            oidInfo.OID = this.edOID.Text;
            // The browser receives the current OID text, and when it returns true, its possibly
            // changed OID replaces the text.
            if (mibBrowser.GetOidInfo(this, oidInfo))
            {
                this.edOID.Text = oidInfo.OID;
                // A TimeTicks OID sets the sibling value editor to TenMSec with multiplier 1; any
                // other type only clears TenMSec back to None and leaves other units alone.
                if (String.Equals("TimeTicks", oidInfo.Type, StringComparison.OrdinalIgnoreCase))
                {
                    this.Unit = MeasurementUnit.TenMSec;
                    this.Multiplier = 1;
                }
                else
                {
                    if (this.Unit == MeasurementUnit.TenMSec)
                    {
                        this.Unit = MeasurementUnit.None;
                    }
                }
            }
            this.edOID.Focus();
        }

        /// <summary>
        /// Unit and Multiplier read and write the sibling ValuePluginEditor, and they throw if
        /// Parent is not a Panel or holds no ValuePluginEditor.
        /// </summary>
        MeasurementUnit Unit 
        {
            get
            {
                return ValuePluginEditor.Unit;
            }
            set
            {
                ValuePluginEditor.Unit = value;
            }
        }

        decimal Multiplier
        {
            get
            {
                return ValuePluginEditor.Multiplier;
            }
            set
            {
                ValuePluginEditor.Multiplier = value;
            }
        }

        /// <summary>
        /// The ValuePluginEditor that the host shows beside this editor in the same panel.
        /// </summary>
        private ValuePluginEditor ValuePluginEditor => ((Panel)Parent).Children.OfType<ValuePluginEditor>().FirstOrDefault();

        int Port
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

        /// <summary>
        /// Keeps the Reset button in step with the port value.
        /// </summary>
        private void edPort_ValueChanged(object sender, RoutedEventArgs e)
        {
            UpdateState();
        }

        private void btReset_Click(object sender, RoutedEventArgs e)
        {
            // Only the control value changes here; the options are updated in Apply.
            edPort.Value = SnmpOptions.DefaultPort;
        }

        PduType PduType
        {
            get
            {
                // Index 1 reads as GetNext and every other index as Get. The setter changes the
                // selection only for Get and GetNext, leaving it as it was for other values such
                // as GetBulk.
                if (edPduType.SelectedIndex == 1)
                {
                    return PduType.GetNext;
                }
                return PduType.Get;
            }
            set
            {
                switch (value)
                {
                    case PduType.Get:
                        edPduType.SelectedIndex = 0;
                        break;
                    case PduType.GetNext:
                        edPduType.SelectedIndex = 1;
                        break;
                }
            }
        }
    }
}
