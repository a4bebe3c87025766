/*
 * Re-initialisation request to reinit/ for the user and current_user models. It sends the device
 * ID and, when ServerHandler.backupHost is not empty, sends it as hs; LoginPacket clears that
 * host.
 */
using UnityEngine;

class ReinitPacket : Packet
{
	internal ReinitPacket()
	{
		if (World.UseDebugLog)
		{
			Debug.Log("-------------------------------------------------------------------------------------------------------");
		}
		this.m_form.AddParam("device_ID", ServerHandler.GetDeviceId());
		if (!string.IsNullOrEmpty(ServerHandler.backupHost))
		{
			this.m_form.AddParam("hs", ServerHandler.backupHost);
		}
	}

	internal override string GetModelName()
	{
		return "user;current_user";
	}

	internal override string GetAddUrl()
	{
		return "reinit/";
	}
}
