/// <summary>
/// Builds a JSON buy fragment for one unit of the chosen item, named by its enum text, and adds a
/// trailing comma when asked so fragments can be joined.
/// </summary>
internal class BuyActionData : PacketDataBase
{
	internal override string GetData(bool comma)
	{
		return string.Concat(new string[]
		{
			"{ \"buy\":{ \"item\":\"",
			this.item.ToString(),
			"\",\"count\":1} }",
			(!comma) ? string.Empty : ","
		});
	}

	internal BuyActionData.BuyType item;

	public enum BuyType
	{

		invalid,

		fire,

		shot,

		shield,

		trajectory,

		health
	}
}
