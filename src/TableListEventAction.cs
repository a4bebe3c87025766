/*
 * Forwards the list to the handler as sender, with null args, when one is given.
 */
using System;
using System.Collections;
using UnityEngine;

internal class TableListEventAction : Action
{
	internal TableListEventAction(ArrayList ht_table, EventHandler evnt)
	{
		if (evnt != null)
		{
			evnt(ht_table, null);
		}
	}
}
