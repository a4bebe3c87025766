/// <summary>
/// Plain holder that pairs a SlotHandler with an InventoryHandler and has no logic of its own.
/// </summary>
internal class SlotInventoryArgs
{
    public SlotHandler Slot;

    public InventoryHandler Inventory;
}
