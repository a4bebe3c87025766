/*
 * Reads the search-opponent price config: one OpponentCost for each of the weak, equal, strong and
 * zombie entries, plus zombie settings and a list of title ids. Optional keys fall back to empty
 * strings, to 600 for the next zombie time and to an empty list. Its config key is SearchOpponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class SearchOpponentPrice : PriceBase
{
	public OpponentCost m_Weak;

	public OpponentCost m_Equal;

	public OpponentCost m_Strong;

	public OpponentCost m_Zombie;

	public OpponentCost m_Predication;

	public string m_ZombieItemKey;

	public string m_ZombieChanceGetItem;

	public int m_NextZombieTime;

	public List<int> m_ZombieItemTitle;

	internal SearchOpponentPrice(object o)
	{
		this.m_ZombieItemKey = string.Empty;
		this.m_ZombieChanceGetItem = string.Empty;
		this.m_NextZombieTime = 600;
		this.m_ZombieItemTitle = new List<int>();
		Dictionary<string, object> data = (Dictionary<string, object>)o;
		// weak, equal, strong and zombie are required; a missing one makes the indexer throw
		// KeyNotFoundException.
		Dictionary<string, object> entry = (Dictionary<string, object>)data["weak"];
		this.m_Weak = new OpponentCost(entry);
		entry = (Dictionary<string, object>)data["equal"];
		this.m_Equal = new OpponentCost(entry);
		entry = (Dictionary<string, object>)data["strong"];
		this.m_Strong = new OpponentCost(entry);
		entry = (Dictionary<string, object>)data["zombie"];
		this.m_Zombie = new OpponentCost(entry);
		if (data.ContainsKey("zombie_chance_to_get_item"))
		{
			SearchOpponentPrice price = this;
			// The chance is unboxed as an int and kept as its decimal text, so 15 becomes "15".
			int chance = (int)data["zombie_chance_to_get_item"];
			price.m_ZombieChanceGetItem = chance.ToString();
		}
		if (data.ContainsKey("next_zombie_time"))
		{
			this.m_NextZombieTime = (int)data["next_zombie_time"];
		}
		if (data.ContainsKey("zombie_item"))
		{
			this.m_ZombieItemKey = (string)data["zombie_item"];
		}
		if (data.ContainsKey("item_title"))
		{
			string itemTitles = (string)data["item_title"];
			// Splits on ';' and keeps only the parts that parse as int: "3;x;7" adds 3 and 7, and
			// an empty string adds nothing.
			string[] itemParts = itemTitles.Split(new char[]{ ';' });
			int itemIndex = 0;
			while (itemIndex < itemParts.Length)
			{
				int itemTitle = 0;
				if (int.TryParse(itemParts[itemIndex], out itemTitle))
				{
					this.m_ZombieItemTitle.Add(itemTitle);
				}
				itemIndex++;
			}
		}
		if (data.ContainsKey("zombie_title"))
		{
			string zombieTitles = (string)data["zombie_title"];
			// Titles from zombie_title are appended to the same list, after those from item_title.
			string[] zombieParts = zombieTitles.Split(new char[]{ ';' });
			int zombieIndex = 0;
			while (zombieIndex < zombieParts.Length)
			{
				int zombieTitle = 0;
				if (int.TryParse(zombieParts[zombieIndex], out zombieTitle))
				{
					this.m_ZombieItemTitle.Add(zombieTitle);
				}
				zombieIndex++;
			}
		}
	}

	internal override ConfigKey Price
	{
		get
		{
			return ConfigKey.SearchOpponent;
		}
	}
}
