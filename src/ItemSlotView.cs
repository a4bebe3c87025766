/*
 * Plain holder of an item's display data, its material and a visibility flag.
 */
using UnityEngine;

class ItemSlotView
{
	internal ItemDisplayData ItemData;

	internal Material Material;

	internal bool IsVisible;
}
