using System.Collections.Generic;

/// <summary>
/// Cost of cancelling the fight timer, read from a config entry's "price" map.
/// </summary>
internal class CancelFightTimerPrice : PriceBase
{
	public int[] cost_;

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.cancel_fight_timer;
		}
	}

	internal CancelFightTimerPrice(object o)
	{
		// Index 0 holds money1; index 1 holds money2 plus money3.
		cost_ = new int[2];
		Dictionary<string, object> dictionary = (Dictionary<string, object>)o;
		Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["price"];
		if (dictionary2.ContainsKey("money1"))
		{
			cost_[0] = PriceBase.GetValue(dictionary2["money1"]);
		}
		if (dictionary2.ContainsKey("money2"))
		{
			cost_[1] = PriceBase.GetValue(dictionary2["money2"]);
		}
		if (dictionary2.ContainsKey("money3"))
		{
			cost_[1] += PriceBase.GetValue(dictionary2["money3"]);
		}
	}
}
