/// <summary>
/// Stores an offset with an optional link target and an optional integer code, and uses a flag word
/// to record which optional parts are present. UpdateFlags sets bit 0 from the link and bit 1 from
/// the code. WriteTo calls it before writing, so the flags always match the values that follow
/// them.
/// </summary>
[TypeCodeAttribute(-2132731265)]
internal sealed class OffsetLinkRecord : ExtendedBase
{
    private int flags;
    private long offset;
    private LinkTarget link;
    private int? optionalCode;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetTypeId()
    {
        return -2132731265;
    }
    public int GetFlags()
    {
        return flags;
    }
    public void SetFlags(int value)
    {
        flags = value;
    }
    public long GetOffset()
    {
        return offset;
    }
    public void SetOffset(long value)
    {
        offset = value;
    }
    public LinkTarget GetLink()
    {
        return link;
    }
    public void SetLink(LinkTarget value)
    {
        link = value;
    }
    public int? GetOptionalCode()
    {
        return optionalCode;
    }
    public void SetOptionalCode(int? value)
    {
        optionalCode = value;
    }
    public void UpdateFlags()
    {
        SetFlags(0);
        SetFlags((GetLink() != null) ? (GetFlags() | 1) : (GetFlags() & (-2)));
        int? num = GetOptionalCode();
        SetFlags((!num.HasValue) ? (GetFlags() & (-3)) : (GetFlags() | 2));
    }
    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        SetFlags(reader.ReadInt32());
        SetOffset(reader.ReadInt64());
        // Bit 0 decides whether a nested object follows, which is read through Serializer and cast
        // to LinkTarget. Bit 1 then decides whether a trailing int32 follows.
        SetLink(((GetFlags() & 1) == 0) ? null : ((LinkTarget)Serializer.Read(reader)));
        SetOptionalCode(((GetFlags() & 2) == 0) ? null : new int?(reader.ReadInt32()));
    }
    public override void WriteTo(System.IO.BinaryWriter writer)
    {
        writer.Write(GetTypeId());
        UpdateFlags();
        writer.Write(GetFlags());
        writer.Write(GetOffset());
        if ((GetFlags() & 1) != 0)
        {
            Serializer.Write(GetLink(), writer);
        }
        if ((GetFlags() & 2) != 0)
        {
            // Value cannot throw here, because UpdateFlags sets bit 1 only when the code has a
            // value. For example, no link and code 7 gives flags 2, then the offset, then 7.
            writer.Write(GetOptionalCode().Value);
        }
    }
}
