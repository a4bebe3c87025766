using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The mini-game of a tavern quest, read from the quest's "minigame" table: "type" (the EQuestGame
/// the server chose), "games" (the game type of each compass slot), "rewards" (value of each
/// EQuestGameReward by name), "reward" (the name of the chosen one), "duration" (seconds, 0 for an
/// untimed game), "grid" (the game's layout), "pack" and "scale".
/// </summary>
public class QuestMiniGame
{
	/// <summary>
	/// One reward the reward wheel can stop on.
	/// </summary>
	public class QuestMiniGameReward
	{
		internal EQuestGameReward type;
		internal int value;
		internal string rewardIcon;

		internal QuestMiniGameReward(EQuestGameReward type, int value)
		{
			this.type = type;
			this.value = value;
			rewardIcon = "minigame_reward_" + type + "_of";
		}

		/// <summary>
		/// A time reward is given in seconds off the quest timer, the others as an amount.
		/// </summary>
		internal string GetRevardStringValue()
		{
			if (type == EQuestGameReward.time)
			{
				return "-" + new TimeSpan(0, 0, value).ToString();
			}
			return "+" + value;
		}
	}

	/// <summary>
	/// One slot of the game compass.
	/// </summary>
	public class QuestMiniGameSelector
	{
		internal EQuestGame gameType;
		internal string iconName;

		internal QuestMiniGameSelector(EQuestGame gameType)
		{
			this.gameType = gameType;
			iconName = "minigame_" + gameType;
		}
	}

	internal EQuestGame miniGameType;
	internal Dictionary<int, QuestMiniGameSelector> gameList = new Dictionary<int, QuestMiniGameSelector>();
	internal QuestMiniGameSelector currentGame;
	internal Dictionary<string, QuestMiniGameReward> rewrdList = new Dictionary<string, QuestMiniGameReward>();
	internal QuestMiniGameReward selectedReward;
	internal bool gameWithTimer;
	internal float minigame_duration;
	internal string grid = string.Empty;
	internal string pack = string.Empty;
	internal float scale = 1f;

	internal QuestMiniGame(Dictionary<string, object> data)
	{
		miniGameType = (EQuestGame)Convert.ToInt32(data["type"]);
		ArrayList games = (ArrayList)data["games"];
		for (int i = 0; i < games.Count; i++)
		{
			gameList.Add(i, new QuestMiniGameSelector((EQuestGame)Convert.ToInt32(games[i])));
		}
		currentGame = new QuestMiniGameSelector(miniGameType);
		foreach (KeyValuePair<string, object> reward in (Dictionary<string, object>)data["rewards"])
		{
			EQuestGameReward type = (EQuestGameReward)Enum.Parse(typeof(EQuestGameReward), reward.Key);
			rewrdList.Add(reward.Key, new QuestMiniGameReward(type, Convert.ToInt32(reward.Value)));
		}
		if (data.ContainsKey("reward") && rewrdList.ContainsKey((string)data["reward"]))
		{
			selectedReward = rewrdList[(string)data["reward"]];
		}
		if (data.ContainsKey("duration"))
		{
			minigame_duration = Convert.ToSingle(data["duration"]);
		}
		gameWithTimer = minigame_duration > 0f;
		if (data.ContainsKey("grid"))
		{
			grid = (string)data["grid"];
		}
		if (data.ContainsKey("pack"))
		{
			pack = (string)data["pack"];
		}
		if (data.ContainsKey("scale"))
		{
			scale = Convert.ToSingle(data["scale"]);
		}
	}

	/// <summary>
	/// The game types are locale ids of their names.
	/// </summary>
	internal string GetGameCaption()
	{
		return Locale.GetText((int)currentGame.gameType);
	}
}
