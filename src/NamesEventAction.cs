/*
 * Passes the names list to the handler as sender when a handler is given.
 */
using System;
using System.Collections;
using UnityEngine;

internal class NamesEventAction : Action
{
	internal NamesEventAction(ArrayList names, EventHandler e)
	{
		if (e != null)
		{
			e(names, null);
		}
	}
}
