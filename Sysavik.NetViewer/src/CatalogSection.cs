/*
 * Holds an Item collection and an ExtraHandle collection and moves them to and from a binary
 * stream. WriteFields writes the type id and then both collections. ReadFields starts at the items
 * and does not read that id.
 */
using System.IO;

[TypeCodeAttribute(1871416498)]
internal sealed class CatalogSection : SerializableBase
{
    private ItemCollection<Item> items;
    private ItemCollection<ExtraHandle> links;

    public override int TypeId() => 
        1871416498;

    public ItemCollection<Item> GetItems() => 
        this.items;

    public void SetItems(ItemCollection<Item> value)
    {
        this.items = value;
    }

    public ItemCollection<ExtraHandle> GetLinks() => 
        this.links;

    public void SetLinks(ItemCollection<ExtraHandle> value)
    {
        this.links = value;
    }

    public void Initialize()
    {
    }

    public override void ReadFields(BinaryReader br)
    {
        this.SetItems(Serializer.tcj<Item>(br));
        // Links follow items in the stream, so reading them first would misread both collections.
        this.SetLinks(Serializer.tcj<ExtraHandle>(br));
    }

    public override void WriteFields(BinaryWriter bw)
    {
        bw.Write(this.TypeId());
        Serializer.tci<Item>(this.GetItems(), bw);
        Serializer.tci<ExtraHandle>(this.GetLinks(), bw);
    }
}
