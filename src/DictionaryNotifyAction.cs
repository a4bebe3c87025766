/*
 * Hands the dictionary to the handler as sender, if one is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class DictionaryNotifyAction : Action
{
	internal DictionaryNotifyAction(Dictionary<string, object> dic, EventHandler ev)
	{
		if (ev != null)
		{
			ev(dic, null);
		}
	}
}
