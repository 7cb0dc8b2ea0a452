/*
 * Holds the SSH scanner settings. The constructor reads each setting from the loader with a
 * default, and Save writes Port always but writes the other settings only when they differ from
 * those defaults.
 */
using System.Security;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.SSH;

public class SshOptions : ScannerOptions
{
    public int Port { get; set; }

    public string? PrivateKeyFile { get; set; }

    public SecureString? KeyFilePassword { get; set; }

    public string? Command { get; set; }

    public string? Encoding { get; set; }

    protected override MeasurementUnit DefaultUnit => MeasurementUnit.MSec;

    public SshOptions(IOptionsLoader loader)
        : base(loader)
    {
        Port = loader.GetIntDef("Port", 22);
        PrivateKeyFile = loader.GetStringDef("PrivateKeyFile", "");
        KeyFilePassword = loader.GetPassword("KeyFilePassword");

        // With no stored password, this falls back to the plain-text "KeyPassPhrase" entry and
        // copies it character by character into a SecureString; an empty entry leaves the password
        // null.
        if (KeyFilePassword == null)
        {
            // Legacy: old versions stored the passphrase as plain text
            string legacy = loader.GetStringDef("KeyPassPhrase", "");

            if (!string.IsNullOrEmpty(legacy))
            {
                KeyFilePassword = new SecureString();
                foreach (char c in legacy)
                    KeyFilePassword.AppendChar(c);
            }
        }

        Command = loader.GetStringDef("Command", "");
        Encoding = loader.GetStringDef("Encoding", "UTF-8");
    }

    public override void Save(IOptionsWriter writer)
    {
        base.Save(writer);
        writer.SetInt("Port", Port);

        // The password is saved only alongside a key file, so a password set without a key file is
        // dropped on save.
        if (!string.IsNullOrEmpty(PrivateKeyFile))
        {
            writer.SetString("PrivateKeyFile", PrivateKeyFile);
            if (KeyFilePassword != null && KeyFilePassword.Length > 0)
                writer.SetPassword("KeyFilePassword", KeyFilePassword);
        }

        if (!string.IsNullOrEmpty(Command))
            writer.SetString("Command", Command);

        // UTF-8 is the constructor's default, so it is not written out.
        if (Encoding != "UTF-8")
            writer.SetString("Encoding", Encoding);
    }
}
