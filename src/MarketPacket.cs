/*
 * Request for the market path; only GetAddUrl is overridden here.
 */
using UnityEngine;

internal class MarketPacket : Packet
	{
		internal override string GetAddUrl()
		{
			return "market/";
		}
	}
