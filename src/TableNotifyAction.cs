/*
 * Passes the table to the handler as its sender when a handler is given.
 */
using System;
using System.Collections.Generic;


internal class TableNotifyAction : Action
{
	internal TableNotifyAction(Dictionary<string, Object> ht_table, System.EventHandler e)
	{
		if (e != null)
		{
			e(ht_table, null);
		}

		return;
	}
}
