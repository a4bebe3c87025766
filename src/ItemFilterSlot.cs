/// <summary>
/// Pairs a source slot with an item category filter that starts at ItemCategory.count.
/// </summary>
internal class ItemFilterSlot
{
    public ItemCategory m_Filtr;

    public SlotHandler src;

    public ItemFilterSlot()
        : base()
    {
        this.m_Filtr = ItemCategory.count;
    }
}
