/*
 * Logs a marker at error level when debug logging is on, then calls the handler if one is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


internal class FightResultAction : Action
{
	Dictionary<string, object> tbl;

	internal FightResultAction(Dictionary<string, object> tbl, System.EventHandler evnt)
	{
		if (World.UseDebugLog)
		{
			Debug.LogError("ActionFightResult !!!!!!!! ");
		}

		if (evnt != null)
		{
			evnt(tbl, null);
		}

		return;
	}
}
