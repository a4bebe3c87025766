/*
 * Sends the exit from a dragon battle, with any queued hits as JSON built by
 * DragonAttackPacket.BuildHitsJson. With an empty dictionary no hits parameter is added, m_url
 * stays empty, and the crc is the MD5 of the key alone.
 */
using System.Collections.Generic;
using UnityEngine;


internal partial class DragonExitPacket : Packet
{
	string m_url;

	/// <summary>
	/// Keeps the hits payload that AddCRC hashes.
	/// </summary>
	void SetUrl(string url)
	{
		m_url = url;
	}

	internal DragonExitPacket(Dictionary<int, PacketDataBase> tmpl)
	{
		m_url = string.Empty;
		if (tmpl.Count > 0)
		{
			string res = DragonAttackPacket.BuildHitsJson(tmpl);
			m_form.AddParam("hits", res);
			SetUrl(res);
		}

		return;
	}

	protected override void AddCRC(string cw)
	{
		string cw1 = World.ComputeMd5Hash(m_url + cw);
		m_form.AddParam("crc", cw1);
		return;
	}

	internal override string GetAddUrl()
	{
		return "dragon/exit/";
	}
}
