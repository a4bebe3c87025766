using System;
using System.Collections.Generic;
using UnityEngine;


internal class TableInitAction : Action
{
	/// <summary>
	/// Loads the game config before it calls the handler.
	/// </summary>
	internal TableInitAction(Dictionary<string, object> tbl, System.EventHandler ev)
	{
		GameConfig2.Init(tbl);
		if (ev != null)
		{
			ev(null, null);
		}

		return;
	}
}
