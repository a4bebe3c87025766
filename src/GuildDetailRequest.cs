/// <summary>
/// Requests one player's profile and items by id, such as a guild leader's. An owner request gets
/// the whole reply in its callback.
/// </summary>
internal class GuildDetailRequest : Packet
{
	bool owner;

	internal GuildDetailRequest(string id)
		: this(id, false)
	{
	}

	internal GuildDetailRequest(string id, bool owner)
	{
		this.owner = owner;
		m_form.AddParam("id", id);
	}

	internal override bool IsOwner()
	{
		return owner;
	}

	internal override string GetAddUrl()
	{
		return "player/get_player/";
	}

	internal override string GetModelName()
	{
		return "player";
	}
}
