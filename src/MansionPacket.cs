/*
 * Requests player/mansion/ either for the player whose id is given or with no id. The model name
 * joins userbuildings and mansion with a semicolon, and no spinner is asked for.
 */
using UnityEngine;


internal class MansionPacket : Packet
{
	internal MansionPacket()
	{
		return;
	}

	internal MansionPacket(string userID)
	{
		m_form.AddParam("id", userID);
		return;
	}

	internal override string GetAddUrl()
	{
		return "player/mansion/";
	}

	internal override string GetModelName()
	{
		return "userbuildings;mansion";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}
}
