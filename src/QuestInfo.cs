using System;
using System.Collections.Generic;

/// <summary>
/// A tavern quest as the server describes it: "id", "name", "message", "min_level" (the energy it
/// takes), "location_id", "decor_id", the rewards "money1" and "experience", and its "minigame".
/// The quest result events carry only part of these, so every key is optional.
/// </summary>
public class QuestInfo
{
	internal int m_id;
	internal string Name = string.Empty;
	internal string Message = string.Empty;
	internal int MinLevel;
	internal int locationId;
	internal int CostumeIDForCurrentDecor;
	internal int money1;
	internal int experience;
	internal QuestMiniGame miniGameList;

	internal QuestInfo(Dictionary<string, object> data)
	{
		m_id = GetInt(data, "id");
		if (data.ContainsKey("name"))
		{
			Name = (string)data["name"];
		}
		if (data.ContainsKey("message"))
		{
			Message = (string)data["message"];
		}
		MinLevel = GetInt(data, "min_level");
		locationId = GetInt(data, "location_id");
		CostumeIDForCurrentDecor = GetInt(data, "decor_id");
		money1 = GetInt(data, "money1");
		experience = GetInt(data, "experience");
		if (data.ContainsKey("minigame"))
		{
			miniGameList = new QuestMiniGame((Dictionary<string, object>)data["minigame"]);
		}
	}

	private static int GetInt(Dictionary<string, object> data, string key)
	{
		return data.ContainsKey(key) ? Convert.ToInt32(data[key]) : 0;
	}

	/// <summary>
	/// The reward line: gold and experience with their icons.
	/// </summary>
	internal string GetInfo()
	{
		return "[t:i_gold] " + ColorManager.GetColorNGUI(EColor.gold) + World.GetText(money1) + "[-] [t:i_exper] " + ColorManager.GetColorNGUI(EColor.white) + World.GetText(experience) + "[-]";
	}
}
