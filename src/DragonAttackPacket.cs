/*
 * Builds the dragon attack request. The queued hits become one JSON array in the hits parameter,
 * and AddCRC puts the MD5 of that same text plus the key it receives into crc. The second
 * constructor decides whether a spinner is shown; the first never shows one.
 */
using System.Collections.Generic;
using UnityEngine;


internal partial class DragonAttackPacket : Packet
{
	string m_url;

	/// <summary>
	/// Keeps the hits payload that AddCRC hashes.
	/// </summary>
	void SetUrl(string url)
	{
		m_url = url;
	}
	bool async;

	internal static string BuildHitsJson(Dictionary<int, PacketDataBase> tmpl)
	{
		string res = "[";
		int ind = 0;
		foreach (KeyValuePair<int, PacketDataBase> pair in tmpl)
		{
			// GetData gets true for every entry except the last. With three hits, indices 0 and 1
			// pass true and index 2 passes false; an empty dictionary gives [].
			res += pair.Value.GetData(ind < tmpl.Count - 1);
			ind++;
		}

		res += "]";
		return res;
	}

	internal DragonAttackPacket(Dictionary<int, PacketDataBase> tmpl)
	{
		m_url = string.Empty;
		async = false;
		string res = BuildHitsJson(tmpl);
		m_form.AddParam("hits", res);
		SetUrl(res);
		return;
	}

	internal DragonAttackPacket(Dictionary<int, PacketDataBase> tmpl, bool sp)
	{
		m_url = string.Empty;
		async = sp;
		string res = BuildHitsJson(tmpl);
		m_form.AddParam("hits", res);
		SetUrl(res);
		return;
	}

	protected override void AddCRC(string cw)
	{
		string cw1 = World.ComputeMd5Hash(m_url + cw);
		m_form.AddParam("crc", cw1);
		return;
	}

	internal override bool IsSendSpinner()
	{
		return async;
	}

	internal override string GetAddUrl()
	{
		return "dragon/attack";
	}

	internal override string GetModelName()
	{
		return "dragon";
	}
}
