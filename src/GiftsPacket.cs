/// <summary>
/// Requests player gifts; only the first params string is sent as id, and IsOwner returns the owner
/// flag given at construction.
/// </summary>
internal class GiftsPacket : Packet
{
	private bool isOwner;

	public GiftsPacket(bool owner, params string[] pr)
	{
		isOwner = owner;
		if (pr != null && pr.Length > 0)
		{
			m_form.AddParam("id", pr[0]);
		}
	}

	internal override bool IsOwner()
	{
		return isOwner;
	}

	internal override string GetAddUrl()
	{
		return "player/gifts/";
	}

	internal override string GetModelName()
	{
		return "gifts;current_user";
	}
}
