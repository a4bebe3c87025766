/*
 * Updates the character's resource store from the table; the handler is never called.
 */
using System;
using System.Collections.Generic;


internal class TableRefreshAction : Action
{
	internal TableRefreshAction(Dictionary<string, object> tbl, EventHandler ev)
	{
		World.GetCharacter().ResourceStore.Update(tbl);
	}
}
