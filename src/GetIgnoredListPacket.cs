/*
 * Requests chat/get_ignored_list/. The plain constructor sends per_page 1000 and no page, and the
 * other constructor sends only a page.
 */
using UnityEngine;

class GetIgnoredListPacket : Packet
{
	internal GetIgnoredListPacket()
	{
		m_form.AddParam("per_page", 1000);
	}

	internal GetIgnoredListPacket(int _page)
	{
		m_form.AddParam("page", _page);
	}

	internal override string GetAddUrl()
	{
		return "chat/get_ignored_list/";
	}

	internal override string GetModelName()
	{
		return "ignore_list";
	}
}
