using System.Windows.Controls;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Mail
{
    /// <summary>
    /// The protocol items follow MailProtocol: POP3, SMTP, IMAP.
    /// </summary>
    public partial class MailPluginEditor : UserControl, IPluginEditor
    {
        public MailPluginEditor()
        {
            InitializeComponent();
        }

        public void Init(ScannerOptions options)
        {
            // Options must be MailOptions, or the cast throws.
            var o = (MailOptions)options;
            // The index is the enum value, so the item order must match MailProtocol.
            edProtocol.SelectedIndex = (int)o.Protocol;
            edPort.Value = o.Port;
            cbUseSSL.IsChecked = o.UseSSL;
            edFolder.Text = o.Folder;
            cbSendEMail.IsChecked = o.SendEMail;
            edFromName.Text = o.FromName;
            edFromEMail.Text = o.FromEMail;
            edDestName.Text = o.DestName;
            edDestEMail.Text = o.DestEMail;
            cbCheckDelivery.IsChecked = o.CheckDelivery;
            edDestHost.Text = o.DestHost;
            edDestPort.Value = o.DestPort;
            edDestUser.Text = o.DestUser;
            // PasswordBox takes plain text, so the SecureString is converted here and back in
            // Apply.
            edDestPassword.Password = SecureStringUtils.ToString(o.DestPassword);
            cbDestUseSSL.IsChecked = o.DestUseSSL;
        }

        public void Apply(ScannerOptions options)
        {
            var o = (MailOptions)options;
            // No selection (-1) falls back to POP3.
            o.Protocol = edProtocol.SelectedIndex < 0 ? MailProtocol.POP3 : (MailProtocol)edProtocol.SelectedIndex;
            o.Port = edPort.Value;
            // An unchecked or indeterminate box both give false.
            o.UseSSL = cbUseSSL.IsChecked == true;
            // Text fields are stored trimmed, so surrounding spaces do not survive.
            o.Folder = edFolder.Text.Trim();
            o.SendEMail = cbSendEMail.IsChecked == true;
            o.FromName = edFromName.Text.Trim();
            o.FromEMail = edFromEMail.Text.Trim();
            o.DestName = edDestName.Text.Trim();
            o.DestEMail = edDestEMail.Text.Trim();
            o.CheckDelivery = cbCheckDelivery.IsChecked == true;
            o.DestHost = edDestHost.Text.Trim();
            o.DestPort = edDestPort.Value;
            o.DestUser = edDestUser.Text.Trim();
            o.DestPassword = SecureStringUtils.FromString(edDestPassword.Password);
            o.DestUseSSL = cbDestUseSSL.IsChecked == true;
        }
    }
}
