/*
 * Pairs an item handler view with its inventory slot data.
 */
using UnityEngine;

internal class ItemSlot
{
	internal ItemHandler itemView;

	internal InventorySlotArgs slotData;
}
