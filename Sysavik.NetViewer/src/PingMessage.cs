using System.IO;

[TypeCode(1086091090)]
internal sealed class PingMessage : MessageBase
{
  public override int TypeId()
  {
    return 1086091090;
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
