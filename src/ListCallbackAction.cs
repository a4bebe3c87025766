/*
 * Hands the list to the handler as sender when a handler is given.
 */
using System;
using System.Collections;


internal class ListCallbackAction : Action
{
	internal ListCallbackAction(ArrayList tbl, System.EventHandler e)
	{
		if (e != null)
		{
			e(tbl, null);
		}

		return;
	}
}
