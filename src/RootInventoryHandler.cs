/*
 * Finds the InventoryHandler that accepts a given equipment placeholder, or the first SlotHandler
 * beneath it. It scans InventoryHandlerList in order, skips destroyed entries and returns the
 * first match, or null.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class RootInventoryHandler : MonoBehaviour
{
	[SerializeField]
	internal List<InventoryHandler> InventoryHandlerList;

	internal SlotHandler FindSlotHandler(EPlaceHolder placeHolder)
	{
		// This uses Unity's overloaded equality, which is true when the component has been
		// destroyed but a reference to it remains.
		if (this == null)
		{
			return null;
		}
		foreach (InventoryHandler inventoryHandler in this.InventoryHandlerList)
		{
			if (!(inventoryHandler == null) && !(inventoryHandler.transform == null))
			{
				if (inventoryHandler.ReciveEquipTypes.Contains(placeHolder))
				{
					// May still return null if the matching handler has no SlotHandler in its
					// hierarchy.
					return inventoryHandler.transform.GetComponentInChildren<SlotHandler>();
				}
			}
		}
		return null;
	}

	internal InventoryHandler FindInventoryHandler(EPlaceHolder placeHolder)
	{
		if (this == null)
		{
			return null;
		}
		foreach (InventoryHandler inventoryHandler in this.InventoryHandlerList)
		{
			if (!(inventoryHandler == null) && !(inventoryHandler.transform == null))
			{
				if (inventoryHandler.ReciveEquipTypes.Contains(placeHolder))
				{
					return inventoryHandler;
				}
			}
		}
		return null;
	}
}
