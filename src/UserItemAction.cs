/*
 * When the table has user_item, builds an item from it with ECategory.invalid and adds it to the
 * character's bag. The handler is then called with no data, whether or not an item was added.
 */
using System;
using System.Collections.Generic;


internal class UserItemAction : Action
{
	internal UserItemAction(Dictionary<string, Object> tbl, System.EventHandler evnt)
	{
		if (tbl.ContainsKey("user_item"))
		{
			ItemCategory ex;
			Item itm = Item.CreateFromDataOut((Dictionary<string, Object>)tbl["user_item"], out ex, ECategory.invalid);
			World.Instance.Character.GetInventory().AddBagItem(itm);
		}

		if (evnt != null)
		{
			evnt(null, null);
		}

		return;
	}
}
