/*
 * Abstract base that requires subclasses to implement Activate and DeActivate.
 */
using System;

abstract class ListenerBase
{
	internal abstract void Activate();

	internal abstract void DeActivate();

	internal ListenerBase()
	{
	}

	protected void EventAction(object sender, EventArgs e)
	{
	}
}
