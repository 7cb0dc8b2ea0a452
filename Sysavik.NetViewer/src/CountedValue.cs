/*
 * Stores an integer count and an ItemSource. WriteFields writes the type id and the count, and
 * ReadFields reads back only the count, so the source is set only through SetSource or ReadSource.
 */
using System.IO;

[TypeCodeAttribute(1706608543)]
internal sealed class CountedValue : StateBase
{
    private int count;
    private ItemSource source;

    public override int TypeId() => 
        1706608543;

    public int GetCount() => 
        this.count;

    public void SetCount(int value)
    {
        this.count = value;
    }

    public ItemSource GetSource() => 
        this.source;

    public void SetSource(ItemSource value)
    {
        this.source = value;
    }

    public void Initialize()
    {
    }

    public override void ReadFields(BinaryReader br)
    {
        this.SetCount(br.ReadInt32());
    }

    public override void WriteFields(BinaryWriter bw)
    {
        bw.Write(this.TypeId());
        bw.Write(this.GetCount());
    }

    public override void ReadSource(BinaryReader br)
    {
        // The cast throws InvalidCastException if Serializer.tch returns an object of another
        // type.
        this.SetSource((ItemSource) Serializer.tch(br));
    }
}
