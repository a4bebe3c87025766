/*
 * Stores a click handler and a screen rectangle; its Activate and DeActivate do nothing.
 */
using System;
using UnityEngine;

internal class RectListener : ListenerBase
{
	private EventHandler handler;

	private Rect rect;

	private Vector2 mousePoint;

	internal RectListener(EventHandler _tmp, Rect _rc)
	{
		mousePoint = Vector2.zero;
		handler = _tmp;
		rect = _rc;
	}

	internal override void Activate()
	{
	}

	internal override void DeActivate()
	{
	}
}
