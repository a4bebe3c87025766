using System;
using System.Collections.Generic;
using UnityEngine;

internal class CharacterInfoAction : Action
{
	internal CharacterInfoAction(Dictionary<string, object> tbl, EventHandler evnt, bool from_vars)
	{
		// World.GetCharacter() must return a character here, because the result is used without a null
		// check.
		CharacterInfo characterInfo = World.GetCharacter();
		characterInfo.LoadPlayerData(tbl, evnt, from_vars);
	}
}
