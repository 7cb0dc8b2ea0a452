/*
 * Holds an integer index collection and an owning serial object. WriteTo writes a type code and
 * then the collection. The owner is not written there and is read separately through ReadOwner.
 */
using System.IO;

#pragma warning disable 1591

[TypeCodeAttribute(1013621127)]
internal sealed class IndexState : StateBase
{
    private ItemCollection<int> m_Indices;
    private SerialBase m_Owner;

    public override int TypeId { get { return 1013621127; } }

    public ItemCollection<int> Indices { get { return m_Indices; } set { m_Indices = value; } }
    public SerialBase Owner { get { return m_Owner; } set { m_Owner = value; } }

    public override void WriteTo(BinaryWriter writer)
    {
        // ReadFrom does not read this code back and starts directly at the collection, so the code
        // must already have been consumed before ReadFrom is called.
        writer.Write(TypeId);
        Serializer.Write(Indices, writer);
    }

    public override void ReadFrom(BinaryReader reader)
    {
        Indices = Serializer.ReadCollection<int>(reader);
    }

    public override void ReadOwner(BinaryReader reader)
    {
        Owner = (SerialBase)Serializer.Read(reader);
    }

    public void Reset()
    {
    }
}
