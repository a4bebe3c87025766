using System;

/// <summary>
/// Runs a packet's handler when its reply carried no model to hand on.
/// </summary>
class EventAction : Action
{
	internal EventAction(EventHandler evnt)
	{
		if (evnt != null)
		{
			evnt(null, null);
		}
	}
}
