/*
 * Forwards the table to the handler as sender when a handler is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class TableEventAction : Action
{
	internal TableEventAction(Dictionary<string, object> tbl, EventHandler ev)
	{
		if (ev != null)
		{
			ev(tbl, null);
		}
	}
}
