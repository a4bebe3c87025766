/*
 * Reads the price block of one opponent entry into two sums: index 0 is money1, and index 1 is
 * money2 plus money3. Missing keys, or a missing price, leave 0.
 */
using System.Collections.Generic;
using UnityEngine;

class OpponentCost
{
	public int[] cost_;

	internal OpponentCost(object o)
	{
		this.cost_ = new int[2];
		Dictionary<string, object> data = (Dictionary<string, object>)o;
		if (data.ContainsKey("price"))
		{
			Dictionary<string, object> price = (Dictionary<string, object>)data["price"];
			if (price.ContainsKey("money1"))
			{
				this.cost_[0] = PriceBase.GetValue(price["money1"]);
			}
			if (price.ContainsKey("money2"))
			{
				this.cost_[1] = PriceBase.GetValue(price["money2"]);
			}
			if (price.ContainsKey("money3"))
			{
				// money3 is added onto money2: money2 of 5 and money3 of 3 give 8.
				this.cost_[1] += PriceBase.GetValue(price["money3"]);
			}
		}
	}
}
