/// <summary>
/// Shop entry holding share data plus a name, description and flag, all starting as empty strings.
/// </summary>
internal class ShopItemInfo
{
	internal ShareChannel Data;

	internal string Name;

	internal string Description;

	internal string Flag;

	public ShopItemInfo()
	{
		Name = string.Empty;
		Description = string.Empty;
		Flag = string.Empty;
	}
}
