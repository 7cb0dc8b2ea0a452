using System.IO;

[TypeCode(218751099)]
internal sealed class PongMessage : MessageBase3
{
  public override int TypeId()
  {
    return 218751099;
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
