/*
 * Reads a predication price into cost: index 0 is money1, and index 1 is money2 plus money3, with
 * missing keys giving 0. Its config key is predication_price.
 */
using System.Collections.Generic;
using UnityEngine;

class PredicationPrice : PriceBase
{
	public int[] cost;

	internal PredicationPrice(object o)
	{
		this.cost = new int[2];
		Dictionary<string, object> data = (Dictionary<string, object>)o;
		// Unlike OpponentCost, price is required here; without it the indexer throws
		// KeyNotFoundException.
		Dictionary<string, object> price = (Dictionary<string, object>)data["price"];
		if (price.ContainsKey("money1"))
		{
			this.cost[0] = PriceBase.GetValue(price["money1"]);
		}
		if (price.ContainsKey("money2"))
		{
			this.cost[1] = PriceBase.GetValue(price["money2"]);
		}
		if (price.ContainsKey("money3"))
		{
			this.cost[1] += PriceBase.GetValue(price["money3"]);
		}
	}

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.predication_price;
		}
	}
}
