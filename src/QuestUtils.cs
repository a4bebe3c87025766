using System.Collections.Generic;

/// <summary>
/// Reads quests out of server replies.
/// </summary>
internal static class QuestUtils
{
	internal static QuestInfo ParseQuest(Dictionary<string, object> data)
	{
		return new QuestInfo(data);
	}
}
