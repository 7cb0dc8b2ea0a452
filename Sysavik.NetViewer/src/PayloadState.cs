/*
 * Carries a tag table, an integer version and a request-mode metadata value. WriteTo emits the
 * type code, the table and the version, and ReadFrom reads the table and version back in that
 * order.
 */
using System;
using System.IO;

[TypeCodeAttribute(-39416522)]
internal sealed class PayloadState : StateBase
{
    private TagTable m_Payload;
    private int m_Version;
    private XmRequestMode m_Metadata;

    public override int TypeId { get { return -39416522; } }

    public TagTable Payload { get { return m_Payload; } set { m_Payload = value; } }
    public int Version { get { return m_Version; } set { m_Version = value; } }
    public XmRequestMode Metadata { get { return m_Metadata; } set { m_Metadata = value; } }
    public void Reset()
    {
    }

    public override void ReadFrom(BinaryReader reader)
    {
        Payload = (TagTable)Serializer.Read(reader);
        // The version must be read after the table because WriteTo writes it after the table;
        // swapping the two would misalign the stream.
        Version = reader.ReadInt32();
    }

    public override void WriteTo(BinaryWriter writer)
    {
        writer.Write(TypeId);
        Serializer.Write(Payload, writer);
        writer.Write(Version);
    }

    public override void ReadMetadata(BinaryReader reader)
    {
        // Metadata is not part of WriteTo's output and is filled only by this separate call.
        Metadata = (XmRequestMode)Serializer.Read(reader);
    }
}
