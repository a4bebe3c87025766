/*
 * Builds a map from set number to ShroomPrice for every entry of the shrooms cave instances
 * config, and exposes it under ConfigKey.shrooms_cave_instances.
 */
using System.Collections.Generic;

internal class ShroomsCaveInstancePrice : PriceBase
{
	public Dictionary<int, ShroomPrice> m_Inst;
	
	internal ShroomsCaveInstancePrice(object o)
	{
		Dictionary<string, object> dictionary = (Dictionary<string, object>)o;
		this.m_Inst = new Dictionary<int, ShroomPrice>();
		using (Dictionary<string, object>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, object> keyValuePair = enumerator.Current;
				ShroomPrice price = ShroomPrice.Create(keyValuePair.Key, keyValuePair.Value);
				if (price != null)
				{
					// Add throws on a duplicate set number, e.g. the keys "1" and "01" both parse
					// to 1.
					this.m_Inst.Add(price.@set, price);
				}
			}
		}
	}
	
	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.shrooms_cave_instances;
		}
	}
}
