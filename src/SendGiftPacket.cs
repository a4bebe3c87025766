/// <summary>
/// Sends a gift key and message to a user, with the private flag sent as bool text, True or False.
/// </summary>
internal class SendGiftPacket : Packet
{
	public SendGiftPacket(string user_id, string key, bool private_msg, string msg)
	{
		m_form.AddParam("to_id", user_id);
		m_form.AddParam("key", key);
		m_form.AddParam("message", msg);
		m_form.AddParam("private", private_msg.ToString());
	}

	internal override string GetModelName()
	{
		return "current_user;send_gift";
	}

	internal override string GetAddUrl()
	{
		return "shop/send_gift/";
	}
}
