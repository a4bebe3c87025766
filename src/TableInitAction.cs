using System;
using System.Collections.Generic;
using UnityEngine;


internal class TableInitAction : Action
{
	/// <summary>
	/// Loads the game config and shows its environment before it calls the handler.
	/// </summary>
	internal TableInitAction(Dictionary<string, object> tbl, System.EventHandler ev)
	{
		GameConfig2.Init(tbl);
		World.Instance.ApplyEnvironmentLabel(GameConfig2.Game_Environment);
		if (ev != null)
		{
			ev(null, null);
		}

		return;
	}
}
