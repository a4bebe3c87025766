/*
 * Hands the boolean result, boxed, to the handler as sender when one is given.
 */
using System;
using UnityEngine;

internal class BoolEventAction : Action
{
	internal BoolEventAction(bool result, EventHandler ev)
	{
		if (ev != null)
		{
			ev(result, null);
		}
	}
}
