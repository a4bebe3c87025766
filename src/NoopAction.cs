/*
 * An Action subclass that adds nothing to its base.
 */
using System;

class NoopAction : Action
{
	internal NoopAction()
	{
	}
}
