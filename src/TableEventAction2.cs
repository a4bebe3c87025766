/*
 * Hands the table to the handler as sender, and skips the call if there is no handler.
 */
using System;
using System.Collections.Generic;


internal class TableEventAction2 : Action
{
	internal TableEventAction2(Dictionary<string, Object> tbl, System.EventHandler ev)
	{
		if (ev != null)
		{
			ev(tbl, null);
		}

		return;
	}
}
