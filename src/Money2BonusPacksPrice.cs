using System.Collections.Generic;

/// <summary>
/// Bonus shrooms by pack size: keys are shroom ranges such as "100..499", values the bonus.
/// </summary>
internal class Money2BonusPacksPrice : PriceBase
{
	public Dictionary<string, int> cost;

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.money2_bonus_packs;
		}
	}

	internal Money2BonusPacksPrice(object tbl)
	{
		cost = new Dictionary<string, int>();
		foreach (KeyValuePair<string, object> pack in (Dictionary<string, object>)tbl)
		{
			cost.Add(pack.Key, PriceBase.GetValue(pack.Value));
		}
	}
}
