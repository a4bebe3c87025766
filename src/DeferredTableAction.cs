using System;
using System.Collections.Generic;


internal partial class DeferredTableAction : Action
{
	Dictionary<string, Object> tbl;
	System.EventHandler evnt;

	/// <summary>
	/// Stores the table and handler for DragonBitleInit to use.
	/// </summary>
	internal DeferredTableAction(Dictionary<string, Object> tbl, System.EventHandler evnt)
	{
		this.evnt = evnt;
		this.tbl = tbl;
		DragonBitleInit();
		return;
	}

	/// <summary>
	/// Hands the whole table on, as the dragon screens read "dragon", "top5" and "dragonuser" from
	/// it.
	/// </summary>
	void DragonBitleInit()
	{
		if (evnt != null)
		{
			evnt(tbl, null);
		}
	}
}
