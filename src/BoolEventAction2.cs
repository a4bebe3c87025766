/*
 * Passes the boolean result to the handler as its sender, if a handler is given.
 */
using System;


internal class BoolEventAction2 : Action
{
	internal BoolEventAction2(bool result, System.EventHandler e)
	{
		if (e != null)
		{
			e(result, null);
		}

		return;
	}
}
