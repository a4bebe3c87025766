/*
 * Calls the handler with the list as sender, if there is a handler.
 */
using System;
using System.Collections;


internal class ListNotifyAction : Action
{
	internal ListNotifyAction(ArrayList dic, System.EventHandler e)
	{
		if (e != null)
		{
			e(dic, null);
		}

		return;
	}
}
