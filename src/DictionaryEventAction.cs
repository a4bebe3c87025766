/*
 * Forwards the dictionary to the handler as sender when a handler is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class DictionaryEventAction : Action
{
	internal DictionaryEventAction(Dictionary<string, object> dic, EventHandler e)
	{
		if (e != null)
		{
			e(dic, null);
		}
	}
}
