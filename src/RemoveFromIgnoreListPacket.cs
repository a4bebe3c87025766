/*
 * Asks chat/del_from_ignore/ to remove the user whose id is sent as ignored_id.
 */
using UnityEngine;

class RemoveFromIgnoreListPacket : Packet
{
	internal RemoveFromIgnoreListPacket(int id)
	{
		m_form.AddParam("ignored_id", id);
	}

	internal override string GetAddUrl()
	{
		return "chat/del_from_ignore/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
