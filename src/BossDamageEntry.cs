/*
 * Turns one row of a boss damage table into display strings. Missing keys keep the defaults: empty
 * name, damage "0", reward and item "-", user id 0.
 */
using System.Collections.Generic;
using UnityEngine;

class BossDamageEntry
{
	internal int UserId;

	internal string UserName;

	internal string Damage;

	internal string Reward;

	internal string Item;

	internal BossDamageEntry(Dictionary<string, object> row)
	{
		this.UserName = string.Empty;
		this.Damage = "0";
		this.Reward = "-";
		this.Item = "-";
		// Numeric keys are unboxed with (int), so their values must be boxed ints; a long or a
		// string there throws InvalidCastException.
		if (row.ContainsKey("damage"))
		{
			BossDamageEntry damageEntry = this;
			int damage = (int)row["damage"];
			damageEntry.Damage = damage.ToString();
		}
		if (row.ContainsKey("user_name"))
		{
			this.UserName = (string)row["user_name"];
		}
		if (row.ContainsKey("reward"))
		{
			BossDamageEntry rewardEntry = this;
			int reward = (int)row["reward"];
			rewardEntry.Reward = reward.ToString();
		}
		if (row.ContainsKey("item"))
		{
			this.Item = (string)row["item"];
		}
		if (row.ContainsKey("user_id"))
		{
			this.UserId = (int)row["user_id"];
		}
	}
}
