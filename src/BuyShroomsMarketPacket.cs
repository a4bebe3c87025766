/*
 * Request to the dealer's shroom-market purchase path that posts the data and signature strings as
 * given; its result names two models, events and market_result.
 */
using UnityEngine;

internal class BuyShroomsMarketPacket : Packet
	{
		private string extraData = string.Empty;
		
		internal BuyShroomsMarketPacket(string singData, string signature)
		{
			this.m_form.AddParam("data", singData);
			this.m_form.AddParam("signature", signature);
		}
		
		internal override string GetAddUrl()
		{
			return "dealer/buy_shrooms_market/";
		}
		
		internal override string GetModelName()
		{
			return "events;market_result";
		}
	}
