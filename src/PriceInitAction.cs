/*
 * Loads the prices into PriceRegistry when a table is given, then passes the table, even a null
 * one, to the handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PriceInitAction : Action
{
	internal PriceInitAction(Dictionary<string, object> tbl, EventHandler e)
	{
		if (tbl != null)
		{
			PriceRegistry.Init(tbl);
		}
		if (e != null)
		{
			e(tbl, null);
		}
	}
}
