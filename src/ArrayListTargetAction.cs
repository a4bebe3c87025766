/*
 * Calls the handler with the list as sender only when the handler is set and bound to an instance,
 * so static handlers are skipped.
 */
using System;
using System.Collections;


internal class ArrayListTargetAction : Action
{
	internal ArrayListTargetAction(ArrayList ht_table, EventHandler e)
	{
		if (e != null && e.Target != null)
		{
			e(ht_table, null);
		}
	}
}
