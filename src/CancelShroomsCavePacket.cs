/// <summary>
/// Cancels the shrooms cave; confirm=1 is added only when confirm is true, so false sends the same
/// empty form as the default constructor.
/// </summary>
internal class CancelShroomsCavePacket : Packet
{
	internal CancelShroomsCavePacket()
	{
	}

	internal CancelShroomsCavePacket(bool confirm)
	{
		if (confirm)
		{
			m_form.AddParam("confirm", 1);
		}
	}

	internal override string GetAddUrl()
	{
		return "shrooms_cave/cancel/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
