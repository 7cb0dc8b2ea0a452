/// <summary>
/// Keeps an integer flag word whose lowest bit mirrors a marked flag, plus an enabled flag that
/// ReadEnabled reads separately and that WriteTo does not write. WriteTo rebuilds the flag word
/// from marked before writing it.
/// </summary>
[TypeCodeAttribute(-1986437075)]
internal sealed class MarkedState : StateBase
{
    private int flags;
    private bool marked;
    private bool enabled;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetTypeId()
    {
        return -1986437075;
    }
    public int GetFlags()
    {
        return flags;
    }
    public void SetFlags(int value)
    {
        flags = value;
    }
    public bool GetMarked()
    {
        return marked;
    }
    public void SetMarked(bool value)
    {
        marked = value;
    }
    public bool GetEnabled()
    {
        return enabled;
    }
    public void SetEnabled(bool value)
    {
        enabled = value;
    }
    public void SyncFlags()
    {
        // Flags are cleared first, so only bit 0 survives a write. For example, a value of 5 read
        // by ReadFrom sets marked and is written back as 1.
        SetFlags(0);
        SetFlags((GetMarked() ? (GetFlags() | 1) : (GetFlags() & (-2))));
    }
    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        SetFlags(reader.ReadInt32());
        SetMarked((GetFlags() & 1) != 0);
    }
    public override void WriteTo(System.IO.BinaryWriter writer)
    {
        writer.Write(GetTypeId());
        SyncFlags();
        writer.Write(GetFlags());
    }
    public override void ReadEnabled(System.IO.BinaryReader reader)
    {
        SetEnabled(BoolIO.Read(reader));
    }
}
