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
}
