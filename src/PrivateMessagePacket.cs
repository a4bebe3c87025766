/// <summary>
/// Builds the form for posting a chat message to a recipient given by id and name, adding fields in
/// its constructor and giving its add URL and model name through overrides of Packet.
/// </summary>
internal class PrivateMessagePacket : Packet
{
	internal PrivateMessagePacket(int id_to, string name_to, string message, int page, bool only_post, bool _private)
	{
		this.m_form.AddParam("page", page);
		// The only_post flag is added as 1 only when true, so a false value sends no such field at
		// all.
		if (only_post)
		{
			this.m_form.AddParam("only_post", 1);
		}
		this.m_form.AddParam("id_to", id_to);
		// private is sent as 1 only when set and is left out otherwise.
		if (_private)
		{
			this.m_form.AddParam("private", 1);
		}
		this.m_form.AddParam("name_to", name_to);
		this.m_form.AddParam("message", message);
	}
	
	internal override string GetAddUrl()
	{
		return "chat/post_message/";
	}
	
	internal override string GetModelName()
	{
		return "chat_messages;user";
	}
}
