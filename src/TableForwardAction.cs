using System;
using System.Collections.Generic;


internal class TableForwardAction : Action
{
	internal TableForwardAction(Dictionary<string, object> tbl, EventHandler ev)
	{
		// Hands the dragon prices to the resource store. ev is never called.
		World.GetCharacter().ResourceStore.UpdatePrices(tbl);
	}
}
