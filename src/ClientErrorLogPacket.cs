/*
 * Request to log_client_error/ that sends the client version together with the error text as data.
 */
using UnityEngine;

class ClientErrorLogPacket : Packet
{
	internal ClientErrorLogPacket(string error_msg)
	{
		m_form.AddParam("version", ServerHandler.clientVersion);
		m_form.AddParam("data", error_msg);
	}

	internal override string GetAddUrl()
	{
		return "log_client_error/";
	}
}
