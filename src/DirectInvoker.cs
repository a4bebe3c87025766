/*
 * Sets the previous screen to mansion, then calls eh at once, so eh must be non-null.
 */
using System;
using UnityEngine;

internal class DirectInvoker
	{
		internal DirectInvoker(EventHandler evnt, string point_name, EventHandler eh)
		{
			World.PreviousScreen = EScreenID.mansion;
			eh(null, null);
		}
	}
