/*
 * Pairs an Item with its use flag, a pending flag and a handler that starts as null.
 */
using UnityEngine;

internal class ItemEntry
	{
		internal ItemHandler Handler;
		
		internal Item Item;
		
		internal bool IsUse = true;
		
		internal bool IsPending;
		
		internal ItemEntry(Item it, bool use)
		{
			this.Item = it;
			this.IsUse = use;
			this.Handler = null;
		}
	}
