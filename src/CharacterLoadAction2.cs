/*
 * Applies player data from the table to the world's current character, then calls the handler. If
 * there is no character it returns at once and the handler is never called.
 */
using System;
using System.Collections.Generic;


internal class CharacterLoadAction2 : Action
{
	CharacterInfo info;
	internal CharacterLoadAction2(Dictionary<string, Object> table, System.EventHandler evnt, bool from_vars)
	{
		info = World.Instance.Character;
		if (info == null)
		{
			return;
		}

		info.ApplyPlayerData(table, from_vars);
		if (evnt != null)
		{
			evnt(null, null);
		}

		return;
	}
}
