/*
 * Keeps per-kind counts of pending attacks and lowers them as queued actions are processed.
 * CountProcessActions walks the queued packet data and takes one off the matching counters for
 * each entry, never letting a count drop below zero. Reset zeroes only the melee, magic and arrow
 * counts and leaves the rest as they are.
 */
using System.Collections.Generic;
using UnityEngine;


internal class ActionCounters
{
	internal int ArrowCount = 0;
	internal int MagicCount = 0;
	internal int MeleeCount = 0;
	internal int EffectCount = 0;
	internal int WeaponCount = 0;
	internal int FireCount = 0;
	internal int ShotCount = 0;

	/// <summary>
	/// After a batch is sent, the batch's sums (damage dealt, damage taken, health charges spent)
	/// start again.
	/// </summary>
	internal void Reset()
	{
		MeleeCount = 0;
		MagicCount = 0;
		ArrowCount = 0;
	}

	internal void CountProcessActions(Dictionary<int, PacketDataBase> m_ActionsProcess)
	{
		foreach (KeyValuePair<int, PacketDataBase> pair in m_ActionsProcess)
		{
			if (pair.Value is HitData)
			{
				HitData tmp = (HitData)pair.Value;
				// A shot or fire hit lowers both its own count and WeaponCount, while a rock hit
				// lowers only WeaponCount. Any other weapon kind changes nothing.
				if (tmp.m_weapon == AttackKind.shot)
				{
					ShotCount--;
					WeaponCount--;
					if (ShotCount < 0)
					{
						ShotCount = 0;
					}

					if (WeaponCount < 0)
					{
						WeaponCount = 0;
					}
				}

				if (tmp.m_weapon == AttackKind.fire)
				{
					FireCount--;
					WeaponCount--;
					if (FireCount < 0)
					{
						FireCount = 0;
					}

					if (WeaponCount < 0)
					{
						WeaponCount = 0;
					}
				}

				if (tmp.m_weapon == AttackKind.rock)
				{
					WeaponCount--;
					if (WeaponCount < 0)
					{
						WeaponCount = 0;
					}
				}
			}
			else if (pair.Value is DragonHitData)
			{
				// Each DragonHitData lowers EffectCount by one, with zero as the floor.
				EffectCount--;
				if (EffectCount < 0)
				{
					EffectCount = 0;
				}
			}
		}

		return;
	}
}
