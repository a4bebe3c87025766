internal class SendGiftPacket : Packet
{
	public SendGiftPacket(string user_id, string key, bool private_msg, string msg)
	{
		m_form.anx("to_id", user_id);
		m_form.anx("key", key);
		m_form.anx("message", msg);
		m_form.anx("private", private_msg.ToString());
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
