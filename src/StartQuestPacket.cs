/*
 * Sends the quest id as id to tavern/start_quest/, with model names current_user and user.
 */
using UnityEngine;


internal class StartQuestPacket : Packet
{
	internal StartQuestPacket(int idQuest)
	{
		m_form.AddParam("id", idQuest);
		return;
	}

	internal override string GetAddUrl()
	{
		return "tavern/start_quest/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
