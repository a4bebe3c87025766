/*
 * Calls its handler when a click lands inside a stored screen rectangle.
 */
using System;
using UnityEngine;

internal class MouseRectListener : ListenerBase
{
	private EventHandler handler;

	private Rect rect;

	private Vector2 mousePoint;

	private MouseRectListener(EventHandler _tmp, Rect _rc)
	{
		mousePoint = Vector2.zero;
		handler = _tmp;
		rect = _rc;
	}

	private void OnMouseClick(object sender, EventArgs e)
	{
		mousePoint.x = Input.mousePosition.x;
		// Unity's mouse y counts up from the bottom, so it is flipped to count from the top:
		// screen height 600 and mouse y 100 give 500.
		mousePoint.y = Screen.height - Input.mousePosition.y;
		if (rect.Contains(mousePoint))
		{
			handler(null, null);
		}
	}

	internal override void Activate()
	{
	}

	internal override void DeActivate()
	{
	}
}
