/*
 * Ignores the table and calls the handler with no data, if there is one.
 */
using System;
using System.Collections.Generic;


internal class NotifyAction : Action
{
	internal NotifyAction(Dictionary<string, Object> tbl, System.EventHandler evnt, bool from_vars)
	{
		if (evnt != null)
		{
			evnt(null, null);
		}

		return;
	}
}
