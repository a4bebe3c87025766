/*
 * Starts guarding for a number of hours. When World.UseDebugLog is on, it also logs the hours and
 * the current screen.
 */
using UnityEngine;

internal class GuardingStartPacket : Packet
{
	internal GuardingStartPacket(int hours)
	{
		if (World.UseDebugLog)
		{
			Debug.Log("PacketGuardingStart  == " + hours);
		}
		m_form.AddParam("hours", hours);
		if (World.UseDebugLog)
		{
			Debug.Log(World.GetCurrentScreen());
		}
	}

	internal override string GetAddUrl()
	{
		return "guard/start/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
