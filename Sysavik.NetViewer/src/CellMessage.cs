using System.IO;

[TypeCode(457133559)]
internal sealed class CellMessage : MessageBase4
{
  private Payload payload;
  private int row;
  private int column;
  public override int TypeId()
  {
    return 457133559;
  }
  public Payload GetPayload()
  {
    return payload;
  }
  public void SetPayload(Payload value)
  {
    payload = value;
  }
  public int GetRow()
  {
    return row;
  }
  public void SetRow(int value)
  {
    row = value;
  }
  public int GetColumn()
  {
    return column;
  }
  public void SetColumn(int value)
  {
    column = value;
  }
  public void Reset()
  {
  }
  public override void Deserialize(BinaryReader reader)
  {
    // Must read in the same order Serialize writes: payload, row, column.
    SetPayload((Payload)Serializer.tch(reader));
    SetRow(reader.ReadInt32());
    SetColumn(reader.ReadInt32());
  }
  public override void Serialize(BinaryWriter writer)
  {
    // The type id is written here but not read in Deserialize, so the caller consumes it first.
    writer.Write(TypeId());
    Serializer.tci(GetPayload(), writer);
    // Row and column follow the payload as two 4-byte little-endian ints.
    writer.Write(GetRow());
    writer.Write(GetColumn());
  }
}
