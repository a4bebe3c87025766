/*
 * Reads the guard resume price from the price entry of a dictionary into two costs, filed under
 * ConfigKey.guard_resume_price.
 */
using System.Collections.Generic;


internal class GuardResumePrice : PriceBase
{
	internal GuardResumePrice(object o)
	{
		this.cost_ = new int[2];
		Dictionary<string, object> dictionary = (Dictionary<string, object>)o;
		// o must be a dictionary with a price dictionary, or the casts throw; missing money keys
		// leave their cost at zero.
		Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["price"];
		if (dictionary2.ContainsKey("money1"))
		{
			this.cost_[0] = PriceBase.GetValue(dictionary2["money1"]);
		}
		if (dictionary2.ContainsKey("money2"))
		{
			this.cost_[1] = PriceBase.GetValue(dictionary2["money2"]);
		}
		if (dictionary2.ContainsKey("money3"))
		{
			int[] array = this.cost_;
			int num = 1;
			// money3 is added onto the second cost, so money2 5 and money3 3 give 8.
			array[num] += PriceBase.GetValue(dictionary2["money3"]);
		}
	}

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.guard_resume_price;
		}
	}

	public int[] cost_;
}
