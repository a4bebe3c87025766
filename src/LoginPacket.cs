/*
 * Builds the login request to init/ and first clears ServerHandler.backupHost. The form always
 * carries the connection type and the device ID. ok connections also send mail and password. web
 * connections send mail, password and the connection description under the type name. Every other
 * type sends only that description.
 */
using UnityEngine;

class LoginPacket : Packet
{
	internal LoginPacket(string mail, string pass)
	{
		ServerHandler.backupHost = string.Empty;
		if (World.UseDebugLog)
		{
			Debug.LogError(string.Concat(new object[]
			{
				"PacketInit PacketInit PacketInit  --- pass = ",
				"***",
				" mail=",
				mail,
				" id=",
				ServerHandler.GetDeviceId(),
				ServerHandler.serverUrl,
				" ",
				Application.systemLanguage
			}));
		}
		this.m_form.AddParam("type", StartupScreen.Connection.Data.ToString());
		if (StartupScreen.Connection.Data == ShareChannel.ok)
		{
			this.m_form.AddParam("mail", mail);
			this.m_form.AddParam("password", pass);
		}
		else if (StartupScreen.Connection.Data == ShareChannel.web)
		{
			this.m_form.AddParam("mail", mail);
			this.m_form.AddParam("password", pass);
			this.m_form.AddParam(StartupScreen.Connection.Data.ToString(), StartupScreen.Connection.Description);
		}
		else
		{
			this.m_form.AddParam(StartupScreen.Connection.Data.ToString(), StartupScreen.Connection.Description);
		}
		this.m_form.AddParam("device_ID", ServerHandler.GetDeviceId());
	}

	protected override bool IsSendScreenId()
	{
		return false;
	}

	internal override string GetModelName()
	{
		// Asks for two models, so one reply can carry both login data and resource links.
		return "init;link";
	}

	internal override string GetHS()
	{
		return string.Empty;
	}

	internal override string GetAddUrl()
	{
		return "init/";
	}
}
