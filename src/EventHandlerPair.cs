/*
 * Event data carrying two handlers, an Ok one and a Cancel one, both null until set.
 */
using System;
using UnityEngine;

class EventHandlerPair : EventArgs
{
	internal EventHandler OkHandler;

	internal EventHandler CancelHandler;

	public EventHandlerPair()
	{
	}
}
