/// <summary>
/// Guard reward per-unit price, unboxing its table value as an int cost.
/// </summary>
internal class GuardRewardPrice : PriceBase
{
	public int cost;

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.guard_reward_per_unit;
		}
	}

	internal GuardRewardPrice(object tbl)
	{
		cost = (int)tbl;
	}
}
