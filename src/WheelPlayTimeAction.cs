/*
 * Copies user.wheel_last_play_time from the reply into the character when present, then passes the
 * whole dictionary to the handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class WheelPlayTimeAction : Action
{
	internal WheelPlayTimeAction(Dictionary<string, object> dic, EventHandler ev)
	{
		if (dic.ContainsKey("user"))
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)dic["user"];
			if (dictionary.ContainsKey("wheel_last_play_time"))
			{
				// The value must be a boxed int; any other numeric type makes the cast throw.
				World.GetCharacter().wheel_last_play_time = (int)dictionary["wheel_last_play_time"];
			}
		}
		if (ev != null)
		{
			ev(dic, null);
		}
	}
}
