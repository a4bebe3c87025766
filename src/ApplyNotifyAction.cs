/*
 * Reads a dragon result from the reply table through ParseDragonResult, then calls the handler
 * with no data.
 */
using System;
using System.Collections.Generic;


internal partial class ApplyNotifyAction : Action
{
	internal ApplyNotifyAction(Dictionary<string, Object> tbl, System.EventHandler e)
	{
		ParseDragonResult(tbl);
		if (e != null)
		{
			e(null, null);
		}

		return;
	}
}
