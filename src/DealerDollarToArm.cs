/// <summary>
/// Local units (ARM) the dealer asks for one dollar on the mgates channel.
/// </summary>
internal class DealerDollarToArm : PriceBase
{
	public int rate;

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.dealer_dollar_to_arm;
		}
	}

	internal DealerDollarToArm(object tbl)
	{
		rate = PriceBase.GetValue(tbl);
	}
}
