internal sealed partial class EntryCatalog : EntryProviderBase2
{
    public readonly TimeWindowPolicy Window = new TimeWindowPolicy();
    public readonly KeyFilter Keys = new KeyFilter();
    public readonly TagFilter Tags = new TagFilter();

    public EntryCatalog(ProviderContext context, ProviderSettings settings) : base(context, settings)
    {
        Window.zgt(context.pqd);
        Tags.qva(context.pqf);
        Keys.xtx(context.pqe);
    }
}
