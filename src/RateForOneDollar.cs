/// <summary>
/// Shrooms bought with one dollar.
/// </summary>
internal class RateForOneDollar : PriceBase
{
	public int rate;

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.rate_for_one_dollar;
		}
	}

	internal RateForOneDollar(object tbl)
	{
		rate = PriceBase.GetValue(tbl);
	}
}
