/*
 * Builds an online player entry from a server table, keeping the defaults of empty strings, false
 * and 0 for any missing key.
 */
using System.Collections.Generic;
using UnityEngine;

internal class OnlinePlayerInfo
{
	internal int Id;

	internal string Name;

	internal string Note;

	internal bool IsOnline;

	internal OnlinePlayerInfo(Dictionary<string, object> tbl)
	{
		Name = string.Empty;
		Note = string.Empty;
		if (tbl.ContainsKey("name"))
		{
			// Each cast throws if a present value has another type.
			Name = (string)tbl["name"];
		}
		if (tbl.ContainsKey("is_online"))
		{
			IsOnline = (bool)tbl["is_online"];
		}
		if (tbl.ContainsKey("id"))
		{
			Id = (int)tbl["id"];
		}
	}

	internal void Destroy()
	{
	}
}
