/// <summary>
/// Requests shrooms_cave/alchemy/ with no parameters and names alchemy as its model.
/// </summary>
internal class AlchemyPacket : Packet
{
	internal AlchemyPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "shrooms_cave/alchemy/";
	}

	internal override string GetModelName()
	{
		return "alchemy";
	}
}
