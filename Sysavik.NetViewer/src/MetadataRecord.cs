/*
 * Holds text metadata for a record plus a numeric Revision, and writes them into XML on top of
 * what RecordBase2 writes. Every string field starts as string.Empty and each setter maps null to
 * string.Empty, so the getters never return null. WriteXmlChild hands an element from
 * XmlHelper.lgo to WriteXmlContent, which lets the base class write first and then adds each value
 * under a name from StringTable.
 */
using System.Xml;

internal sealed class MetadataRecord : RecordBase2
{
    public long Revision;

    public string GetTitle() => 
        this.title;

    public void SetTitle(string value)
    {
        // For example, SetTitle(null) followed by GetTitle() returns "", so the XML writer never
        // receives a null title.
        this.title = value ?? string.Empty;
    }

    public string GetSummary() => 
        this.summary;

    public void SetSummary(string value)
    {
        this.summary = value ?? string.Empty;
    }

    public string GetDescription() => 
        this.description;

    public void SetDescription(string value)
    {
        this.description = value ?? string.Empty;
    }

    public string GetAuthor() => 
        this.author;

    public void SetAuthor(string value)
    {
        this.author = value ?? string.Empty;
    }

    public string GetVersion() => 
        this.version;

    public void SetVersion(string value)
    {
        this.version = value ?? string.Empty;
    }

    public string GetUrl() => 
        this.url;

    public void SetUrl(string value)
    {
        this.url = value ?? string.Empty;
    }

    public string GetCategory() => 
        this.category;

    public void SetCategory(string value)
    {
        this.category = value ?? string.Empty;
    }

    public string GetTag() => 
        this.tag;

    public void SetTag(string value)
    {
        this.tag = value ?? string.Empty;
    }

    public string GetLanguage() => 
        this.language;

    public void SetLanguage(string value)
    {
        this.language = value ?? string.Empty;
    }

    public void WriteXmlChild(XmlElement xeAll)
    {
        // Content goes into the element that lgo returns for the name "operationLog", not into
        // xeAll itself.
        XmlElement xe = XmlHelper.lgo(xeAll, "operationLog");
        this.WriteXmlContent(xe);
    }

    protected override void WriteXmlContent(XmlElement xeAll)
    {
        // Base content is written before these values.
        base.WriteXmlContent(xeAll);
        XmlElement xe = xeAll;
        XmlHelper.lgp(xe, StringTable.hex(-1536172280), this.GetTitle(), string.Empty);
        XmlHelper.lgp(xeAll, StringTable.hex(-1536175423), this.GetSummary(), string.Empty);
        XmlHelper.lgp(xeAll, StringTable.hex(-1536172437), this.GetDescription(), string.Empty);
        // Revision is the only numeric value here, passed to lgr with 0L, while the strings go to
        // lgp with string.Empty.
        XmlHelper.lgr(xeAll, StringTable.hex(-1536175787), this.Revision, 0L);
        XmlHelper.lgp(xeAll, StringTable.hex(-1536175365), this.GetAuthor(), string.Empty);
        XmlHelper.lgp(xeAll, StringTable.hex(-1536175379), this.GetVersion(), string.Empty);
        XmlHelper.lgp(xeAll, StringTable.hex(-1536175589), this.GetUrl(), string.Empty);
        XmlHelper.lgp(xeAll, StringTable.hex(-1536175594), this.GetTag(), string.Empty);
        XmlHelper.lgp(xeAll, StringTable.hex(-1536175601), this.GetLanguage(), string.Empty);
    }

    /// <summary>
    /// These initializers mean a freshly built record writes empty strings instead of null, even
    /// before any setter runs.
    /// </summary>
    private string title = string.Empty;
    private string summary = string.Empty;
    private string description = string.Empty;
    private string author = string.Empty;
    private string version = string.Empty;
    private string url = string.Empty;
    private string category = string.Empty;
    private string tag = string.Empty;
    private string language = string.Empty;
}
