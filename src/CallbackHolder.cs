/*
 * Pairs an event handler with a state object so both can be kept together.
 */
using System;


internal class CallbackHolder
{
	internal EventHandler handler;

	internal object state;
}
