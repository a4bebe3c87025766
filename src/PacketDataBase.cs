/// <summary>
/// Base for packet data fragments; GetData returns an empty string unless a subclass overrides it.
/// </summary>
internal class PacketDataBase
{
	internal virtual string GetData(bool comma)
	{
		return string.Empty;
	}
}
