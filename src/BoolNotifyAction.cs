/*
 * Hands the bool to the handler as sender, and skips the call when there is no handler.
 */
using System;
using UnityEngine;


internal class BoolNotifyAction : Action
{
	internal BoolNotifyAction(bool rez, System.EventHandler evnt)
	{
		if (evnt != null)
		{
			evnt(rez, null);
		}
	}
}
