/*
 * Asks dragon/result/ for the outcome of the battle whose id is sent as dragon_id.
 */
using UnityEngine;


internal class DragonBattleResultPacket : Packet
{
	internal DragonBattleResultPacket(int id)
	{
		m_form.AddParam("dragon_id", id);
		return;
	}

	internal override string GetAddUrl()
	{
		return "dragon/result/";
	}

	internal override string GetModelName()
	{
		return "dragon_battle_result";
	}
}
