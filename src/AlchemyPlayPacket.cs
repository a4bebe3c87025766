/// <summary>
/// Sends the moves string to shrooms_cave/alchemy_play/ in the moves field and names alchemy_result
/// as the model to read back.
/// </summary>
internal class AlchemyPlayPacket : Packet
{
	internal AlchemyPlayPacket(string result)
	{
		base.m_form.AddParam("moves", result);
	}

	internal override string GetAddUrl()
	{
		return "shrooms_cave/alchemy_play/";
	}

	internal override string GetModelName()
	{
		return "alchemy_result";
	}
}
