namespace Sysavik.NetViewer.Plugins.Ext;

using Sysavik.NetViewer.Plugins.API;

/// <summary>
/// Settings for running an external command against a host; values equal to their defaults are not
/// written back on save.
/// </summary>
public class ExternalOptions : ScannerOptions
{
    public string File { get; set; }
    public string Arguments { get; set; }
    public bool InactiveByExitCode { get; set; }
    public int InactiveMinExitCode { get; set; }
    public int InactiveMaxExitCode { get; set; }
    public string Encoding { get; set; }

    protected override MeasurementUnit DefaultUnit => MeasurementUnit.MSec;

    public ExternalOptions(IOptionsLoader loader)
        : base(loader)
    {
        this.File = loader.GetStringDef("File", "");
        this.Arguments = loader.GetStringDef("Arguments", "%HOST%");
        this.InactiveByExitCode = loader.GetBoolDef("InactiveByExitCode", false);
        this.InactiveMinExitCode = loader.GetIntDef("InactiveMinExitCode", 0);
        this.InactiveMaxExitCode = loader.GetIntDef("InactiveMaxExitCode", 0);
        this.Encoding = loader.GetStringDef("Encoding", "UTF-8");
    }

    /// <summary>
    /// Each value is written only when it differs from the default the constructor reads, so a
    /// missing key loads back as that same default.
    /// </summary>
    public override void Save(IOptionsWriter writer)
    {
        base.Save(writer);

        if (!string.IsNullOrEmpty(this.File))
            writer.SetString("File", this.File);

        // Always written, because an empty value would otherwise load back as "%HOST%".
        writer.SetString("Arguments", this.Arguments);

        if (this.InactiveByExitCode)
            writer.SetBool("InactiveByExitCode", this.InactiveByExitCode);

        if (this.InactiveMinExitCode != 0)
            writer.SetInt("InactiveMinExitCode", this.InactiveMinExitCode);

        if (this.InactiveMaxExitCode != 0)
            writer.SetInt("InactiveMaxExitCode", this.InactiveMaxExitCode);

        if (this.Encoding != "UTF-8")
            writer.SetString("Encoding", this.Encoding);
    }
}
