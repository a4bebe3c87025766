using System.Collections.Generic;

/// <summary>
/// Cost of skipping the quest timer, read from a config entry's "price" map.
/// </summary>
internal class SkipQuestTimerPrice : PriceBase
{
	public int[] cost_;

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.skip_quest_timer;
		}
	}

	internal SkipQuestTimerPrice(object o)
	{
		// Index 0 holds money1; index 1 holds money2.
		cost_ = new int[2];
		Dictionary<string, object> dictionary = (Dictionary<string, object>)((Dictionary<string, object>)o)["price"];
		if (dictionary.ContainsKey("money1"))
		{
			cost_[0] = PriceBase.GetValue(dictionary["money1"]);
		}
		if (dictionary.ContainsKey("money2"))
		{
			cost_[1] = PriceBase.GetValue(dictionary["money2"]);
		}
	}
}
