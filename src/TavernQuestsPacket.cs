/*
 * Requests tavern/list/ with no parameters and model name quests.
 */
using UnityEngine;


internal class TavernQuestsPacket : Packet
{
	internal TavernQuestsPacket()
	{
		return;
	}

	internal override string GetAddUrl()
	{
		return "tavern/list/";
	}

	internal override string GetModelName()
	{
		return "quests";
	}
}
