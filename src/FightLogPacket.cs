/*
 * Request for a fight's log by id, logging the id as a warning first when debug logging is on; it
 * returns fight_log.
 */
using UnityEngine;

internal class FightLogPacket : Packet
	{
		internal FightLogPacket(string figthID)
		{
			if (World.UseDebugLog)
			{
				Debug.LogWarning("PacketGetFightLog ID = " + figthID);
			}
			this.m_form.AddParam("id", figthID);
		}
		
		internal override string GetAddUrl()
		{
			return "fight/get_log/";
		}
		
		internal override string GetModelName()
		{
			return "fight_log";
		}
	}
