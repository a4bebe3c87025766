/// <summary>
/// Local units the dealer asks for one dollar on the ok channel.
/// </summary>
internal class DealerDollarToOk : PriceBase
{
	public int rate;

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.dealer_dollar_to_ok;
		}
	}

	internal DealerDollarToOk(object tbl)
	{
		rate = PriceBase.GetValue(tbl);
	}
}
