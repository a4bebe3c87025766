/*
 * Passes the dictionary to the handler as sender when one is given.
 */
using System;
using System.Collections.Generic;


internal class DictionaryNotifyAction3 : Action
{
	internal DictionaryNotifyAction3(Dictionary<string, Object> dic, System.EventHandler e)
	{
		if (e != null)
		{
			e(dic, null);
		}

		return;
	}
}
