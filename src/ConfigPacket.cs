/// <summary>
/// Requests config/ with no parameters and reads back the config model.
/// </summary>
internal class ConfigPacket : Packet
{
	public ConfigPacket()
	{
	}
	
	internal override string GetAddUrl()
	{
		return "config/";
	}
	
	internal override string GetModelName()
	{
		return "config";
	}
}
