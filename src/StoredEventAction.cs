/*
 * Stores the table and handler in fields, then passes the table to the handler at once when one is
 * given.
 */
using System;
using System.Collections.Generic;


internal class StoredEventAction : Action
{
	Dictionary<string, Object> tbl;
	System.EventHandler evnt;

	internal StoredEventAction(Dictionary<string, Object> tbl, System.EventHandler evnt)
	{
		this.evnt = evnt;
		this.tbl = tbl;
		if (this.evnt != null)
		{
			this.evnt(this.tbl, null);
		}

		return;
	}
}
