using System.IO;

[TypeCode(-1169445179)]
internal sealed class AckMessage : MessageBase2
{
  public override int TypeId()
  {
    return -1169445179;
  }
  public void Reset()
  {
  }
  public override void Deserialize(BinaryReader reader)
  {
  }
  public override void Serialize(BinaryWriter writer)
  {
    // Only the type id is written; Deserialize reads nothing back.
    writer.Write(TypeId());
  }
}
