/*
 * Sets the server time offset from the given time, then calls the handler with no data.
 */
using System;
using UnityEngine;


internal class TimeSetAction : Action
{
	internal TimeSetAction(int time, System.EventHandler evnt, bool from_vars)
	{
		World.SetServerTimeOffset(time);
		if (evnt != null)
		{
			evnt(null, null);
		}

		return;
	}
}
