/*
 * Forwards the current quest dictionary to the handler as sender, logging debug warnings when
 * World.UseDebugLog is set; with no handler only the first warning is logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class CurrentQuestAction : Action
{
	internal CurrentQuestAction(Dictionary<string, object> dic, EventHandler e)
	{
		if (World.UseDebugLog)
		{
			Debug.LogWarning("ActionGetCurrentQuest.....");
		}
		if (e != null)
		{
			if (World.UseDebugLog)
			{
				Debug.LogWarning("ActionGetCurrentQuest..... EVENT");
			}
			e(dic, null);
		}
	}
}
