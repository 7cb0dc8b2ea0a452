/// <summary>
/// Holds two byte arrays, a label, an active flag and a description, and serializes them in a fixed
/// order through the ByteArrayIO, StringIO and BoolIO helpers. WriteTo writes the type id first and
/// then the five fields. ReadFrom reads the same five fields in the same order but does not read
/// the id, so the id must already have been consumed before ReadFrom is called.
/// </summary>
[TypeCodeAttribute(2081952796)]
internal sealed class CredentialRecord : RecordBase4
{
    private byte[] primaryBytes;
    private byte[] secondaryBytes;
    private string label;
    private bool isActive;
    private string description;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetTypeId()
    {
        return 2081952796;
    }
    public byte[] GetPrimaryBytes()
    {
        return primaryBytes;
    }
    public void SetPrimaryBytes(byte[] value)
    {
        primaryBytes = value;
    }
    public byte[] GetSecondaryBytes()
    {
        return secondaryBytes;
    }
    public void SetSecondaryBytes(byte[] value)
    {
        secondaryBytes = value;
    }
    public string GetLabel()
    {
        return label;
    }
    public void SetLabel(string value)
    {
        label = value;
    }
    public bool GetIsActive()
    {
        return isActive;
    }
    public void SetIsActive(bool value)
    {
        isActive = value;
    }
    public string GetDescription()
    {
        return description;
    }
    public void SetDescription(string value)
    {
        description = value;
    }
    public void Reset()
    {
    }
    /// <summary>
    /// The reads must follow WriteTo's field order exactly. Swapping two reads of the same kind,
    /// such as the two byte arrays, would exchange their values without any error.
    /// </summary>
    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        SetPrimaryBytes(ByteArrayIO.Read(reader));
        SetSecondaryBytes(ByteArrayIO.Read(reader));
        SetLabel(StringIO.Read(reader));
        SetIsActive(BoolIO.Read(reader));
        SetDescription(StringIO.Read(reader));
    }
    public override void WriteTo(System.IO.BinaryWriter writer)
    {
        writer.Write(GetTypeId());
        ByteArrayIO.Write(GetPrimaryBytes(), writer);
        ByteArrayIO.Write(GetSecondaryBytes(), writer);
        StringIO.Write(GetLabel(), writer);
        BoolIO.Write(GetIsActive(), writer);
        StringIO.Write(GetDescription(), writer);
    }
}
