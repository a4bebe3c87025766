/// <summary>
/// Sends the moves string to tavern/play_mini_game/ and names minigame_result as the model.
/// </summary>
internal class MinigameResultPacket : Packet
{
	internal MinigameResultPacket(string result)
	{
		base.m_form.AddParam("moves", result);
	}

	internal override string GetAddUrl()
	{
		return "tavern/play_mini_game/";
	}

	internal override string GetModelName()
	{
		return "minigame_result";
	}
}
