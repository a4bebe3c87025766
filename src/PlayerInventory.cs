using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's stock and standing in the dragon battle, as the server's "dragonuser" and
/// "dragon_prices" tables give them: bombs, shield charges, trajectories, health charges, the
/// prices of more, the damage done and the reward earned so far.
/// </summary>
internal class PlayerInventory
{
	internal ProgressCallback m_UserBomb1Changed;
	internal ProgressCallback m_UserBomb2Changed;
	internal ProgressCallback m_UserCountShellChanged;
	internal ProgressCallback m_UserCountTrajectoryChanged;
	internal ProgressCallback m_UserHealthChanged;
	/// <summary>
	/// The corrections take from a new count what the battle has used but not yet reported.
	/// </summary>
	internal TryValueHandler m_Bomb1Correction;
	internal TryValueHandler m_Bomb2Correction;
	internal TryValueHandler m_UserCountShellCorrection;
	internal TryValueHandler m_UserCountTrajectoryCorrection;
	internal TryValueHandler m_UserHealthCorrection;
	internal ArrayCallback m_UserRewardMoney1Changed;
	internal ArrayCallback m_UserRewardMoney2Changed;
	/// <summary>
	/// Sent with the bonuses the dragon dropped (a Dictionary of BuyActionData.BuyType to count).
	/// </summary>
	internal EventHandler m_BonusEvent;

	internal int m_PriceBomb;
	internal int m_PriceShot;
	internal int m_PriceShell;
	internal int m_PriceTrajectory;
	internal int m_PriceHelth;
	internal int damage_percent_to_user = 1;
	internal int[] money2_prizes = new int[0];
	internal int Damage;

	int bomb1;
	int bomb2;
	int countShell;
	int countTrajectory;
	int countHealth;
	int[] reward = new int[2];
	Dictionary<string, object> weaponDamage = new Dictionary<string, object>();
	Dictionary<string, object> hitPercent = new Dictionary<string, object>();
	Dictionary<string, object> pendingState;

	static readonly string[] countKeys = { "bomb1", "bomb2", "shell", "trajectory", "health" };

	internal int Bomb1
	{
		get { return bomb1; }
		set { bomb1 = Change(bomb1, value, m_Bomb1Correction, m_UserBomb1Changed); }
	}

	internal int Bomb2
	{
		get { return bomb2; }
		set { bomb2 = Change(bomb2, value, m_Bomb2Correction, m_UserBomb2Changed); }
	}

	internal int CountShell
	{
		get { return countShell; }
		set { countShell = Change(countShell, value, m_UserCountShellCorrection, m_UserCountShellChanged); }
	}

	internal int CountTrajectory
	{
		get { return countTrajectory; }
		set { countTrajectory = Change(countTrajectory, value, m_UserCountTrajectoryCorrection, m_UserCountTrajectoryChanged); }
	}

	internal int CountHealth
	{
		get { return countHealth; }
		set { countHealth = Change(countHealth, value, m_UserHealthCorrection, m_UserHealthChanged); }
	}

	static int Change(int old, int value, TryValueHandler correction, ProgressCallback changed)
	{
		if (correction != null)
		{
			correction(ref value);
		}
		if (value < 0)
		{
			value = 0;
		}
		if (value != old && changed != null)
		{
			changed(old, value);
		}
		return value;
	}

	/// <summary>
	/// Bomb 0 is the plain shot and never runs out; bombs 1 and 2 need stock.
	/// </summary>
	internal bool IsBombItemValid(int bomb)
	{
		switch (bomb)
		{
		case 0:
			return true;
		case 1:
			return Bomb1 > 0;
		case 2:
			return Bomb2 > 0;
		default:
			return false;
		}
	}

	/// <summary>
	/// The weapon's damage ("weapon_damage", by AttackKind name) scaled by the percent for the part
	/// hit ("hit_percent", by EHitTarget name); a part without a percent takes no damage.
	/// </summary>
	internal int CalculateDamage(EHitTarget target, AttackKind weapon)
	{
		string weaponKey = weapon.ToString();
		string targetKey = target.ToString();
		if (!weaponDamage.ContainsKey(weaponKey) || !hitPercent.ContainsKey(targetKey))
		{
			return 0;
		}
		return (int)weaponDamage[weaponKey] * (int)hitPercent[targetKey] / 100;
	}

	/// <summary>
	/// The server's view of the player in the battle. When the dragon dropped bonuses, the new
	/// counts wait until a bonus reaches its button (CollectBonus).
	/// </summary>
	internal void Update(Dictionary<string, object> tbl)
	{
		if (tbl.ContainsKey("bonus"))
		{
			Dictionary<BuyActionData.BuyType, int> bonuses = new Dictionary<BuyActionData.BuyType, int>();
			foreach (KeyValuePair<string, object> bonus in (Dictionary<string, object>)tbl["bonus"])
			{
				bonuses.Add((BuyActionData.BuyType)Enum.Parse(typeof(BuyActionData.BuyType), bonus.Key), (int)bonus.Value);
			}
			if (bonuses.Count > 0 && m_BonusEvent != null)
			{
				pendingState = tbl;
				m_BonusEvent(bonuses, null);
				return;
			}
		}
		Apply(tbl);
	}

	internal void CollectBonus()
	{
		if (pendingState != null)
		{
			Dictionary<string, object> state = pendingState;
			pendingState = null;
			Apply(state);
		}
	}

	void Apply(Dictionary<string, object> tbl)
	{
		if (tbl.ContainsKey("bomb1"))
		{
			Bomb1 = (int)tbl["bomb1"];
		}
		if (tbl.ContainsKey("bomb2"))
		{
			Bomb2 = (int)tbl["bomb2"];
		}
		if (tbl.ContainsKey("shell"))
		{
			CountShell = (int)tbl["shell"];
		}
		if (tbl.ContainsKey("trajectory"))
		{
			CountTrajectory = (int)tbl["trajectory"];
		}
		if (tbl.ContainsKey("health"))
		{
			CountHealth = (int)tbl["health"];
		}
		if (tbl.ContainsKey("damage"))
		{
			Damage = (int)tbl["damage"];
		}
		if (tbl.ContainsKey("damage_percent_to_user"))
		{
			damage_percent_to_user = (int)tbl["damage_percent_to_user"];
		}
		if (tbl.ContainsKey("weapon_damage"))
		{
			weaponDamage = (Dictionary<string, object>)tbl["weapon_damage"];
		}
		if (tbl.ContainsKey("hit_percent"))
		{
			hitPercent = (Dictionary<string, object>)tbl["hit_percent"];
		}
		if (tbl.ContainsKey("money2_prizes"))
		{
			ArrayList prizes = (ArrayList)tbl["money2_prizes"];
			money2_prizes = new int[prizes.Count];
			for (int i = 0; i < prizes.Count; i++)
			{
				money2_prizes[i] = (int)prizes[i];
			}
		}
		if (tbl.ContainsKey("reward_money1") && (int)tbl["reward_money1"] != reward[0])
		{
			reward = new int[] { (int)tbl["reward_money1"], reward[1] };
			if (m_UserRewardMoney1Changed != null)
			{
				m_UserRewardMoney1Changed(reward);
			}
		}
		if (tbl.ContainsKey("reward_money2") && (int)tbl["reward_money2"] != reward[1])
		{
			reward = new int[] { reward[0], (int)tbl["reward_money2"] };
			if (m_UserRewardMoney2Changed != null)
			{
				m_UserRewardMoney2Changed(reward);
			}
		}
	}

	/// <summary>
	/// What one more of each costs, keyed by BuyActionData.BuyType name.
	/// </summary>
	internal void UpdatePrices(Dictionary<string, object> tbl)
	{
		m_PriceBomb = PriceOf(tbl, BuyActionData.BuyType.fire, m_PriceBomb);
		m_PriceShot = PriceOf(tbl, BuyActionData.BuyType.shot, m_PriceShot);
		m_PriceShell = PriceOf(tbl, BuyActionData.BuyType.shield, m_PriceShell);
		m_PriceTrajectory = PriceOf(tbl, BuyActionData.BuyType.trajectory, m_PriceTrajectory);
		m_PriceHelth = PriceOf(tbl, BuyActionData.BuyType.health, m_PriceHelth);
	}

	static int PriceOf(Dictionary<string, object> tbl, BuyActionData.BuyType type, int old)
	{
		return tbl.ContainsKey(type.ToString()) ? (int)tbl[type.ToString()] : old;
	}

	/// <summary>
	/// Keeps the counts on the device, so that the battle screen shows them before the server
	/// answers next time (Init).
	/// </summary>
	internal void SaveState()
	{
		int[] counts = { bomb1, bomb2, countShell, countTrajectory, countHealth };
		for (int i = 0; i < countKeys.Length; i++)
		{
			PlayerPrefs.SetInt("DRAGON_" + countKeys[i], counts[i]);
		}
		PlayerPrefs.Save();
	}

	internal void Init()
	{
		Dictionary<string, object> saved = new Dictionary<string, object>();
		foreach (string key in countKeys)
		{
			if (PlayerPrefs.HasKey("DRAGON_" + key))
			{
				saved.Add(key, PlayerPrefs.GetInt("DRAGON_" + key));
			}
		}
		Apply(saved);
	}
}
