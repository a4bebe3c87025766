/*
 * Parses one shroom set's price from config. The set number comes from the key, the costs from the
 * nested price.price dictionary, and chance_add from the top level.
 */
using System.Collections.Generic;

internal class ShroomPrice
{
	public int[] cost_;
	
	public int chance_add;
	
	public int @set;
	
	private ShroomPrice()
	{
		// There are two cost slots, both defaulting to 0 when their keys are absent.
		this.cost_ = new int[2];
	}
	
	public static ShroomPrice Create(string setnum, object o)
	{
		ShroomPrice price = new ShroomPrice();
		price.@set = int.Parse(setnum);
		Dictionary<string, object> dictionary = (Dictionary<string, object>)o;
		Dictionary<string, object> dictionary2 = (Dictionary<string, object>)((Dictionary<string, object>)dictionary["price"])["price"];
		if (dictionary2.ContainsKey("money1"))
		{
			price.cost_[0] = PriceBase.GetValue(dictionary2["money1"]);
		}
		if (dictionary2.ContainsKey("money2"))
		{
			price.cost_[1] = PriceBase.GetValue(dictionary2["money2"]);
		}
		if (dictionary2.ContainsKey("money3"))
		{
			// money3 is added to slot 1 together with money2, e.g. money2 5 and money3 2 give 7.
			price.cost_[1] += PriceBase.GetValue(dictionary2["money3"]);
		}
		if (dictionary.ContainsKey("chance_add"))
		{
			price.chance_add = PriceBase.GetValue(dictionary["chance_add"]);
		}
		return price;
	}
}
