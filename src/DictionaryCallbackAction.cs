/*
 * Passes the dictionary to the handler as sender, with null args, when a handler is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class DictionaryCallbackAction : Action
{
	internal DictionaryCallbackAction(Dictionary<string, object> dic, EventHandler ev)
	{
		if (ev != null)
		{
			ev(dic, null);
		}
	}
}
