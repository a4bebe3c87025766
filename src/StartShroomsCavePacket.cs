/*
 * Starts the shrooms cave for the pack id, sent as id. Unlike GetChatMessagesPacket, IsSendSpinner
 * returns true here.
 */
using UnityEngine;

class StartShroomsCavePacket : Packet
{
	internal StartShroomsCavePacket(int id_pack)
	{
		m_form.AddParam("id", id_pack);
	}

	internal override string GetAddUrl()
	{
		return "shrooms_cave/start/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}

	internal override bool IsSendSpinner()
	{
		return true;
	}
}
