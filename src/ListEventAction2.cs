/*
 * Passes the list to the handler as its sender when one is set.
 */
using System;
using System.Collections;


internal class ListEventAction2 : Action
{
	internal ListEventAction2(ArrayList list, System.EventHandler e)
	{
		if (e != null)
		{
			e(list, null);
		}

		return;
	}
}
