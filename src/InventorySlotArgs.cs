/// <summary>
/// Plain holder that pairs an InventoryHandler with a SlotHandler and has no logic of its own.
/// </summary>
internal class InventorySlotArgs
{
    public InventoryHandler Inventory;

    public SlotHandler Slot;
}
