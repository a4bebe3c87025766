/*
 * Calls the handler with the table only when its Target is non-null, so handlers for static
 * methods are skipped.
 */
using System;
using System.Collections.Generic;


internal class TargetedTableAction : Action
{
	internal TargetedTableAction(Dictionary<string, Object> ht_table, System.EventHandler e)
	{
		if (e != null && e.Target != null)
		{
			e(ht_table, null);
		}

		return;
	}
}
