/*
 * Request for dealer prices, with the path set in the constructor; IsSendSpinner returns false,
 * and the result names events and prices.
 */
using UnityEngine;

internal class DealerPricesPacket : Packet
	{
		private string url = string.Empty;
		
		internal DealerPricesPacket()
		{
			this.url = "dealer/prices/";
		}
		
		internal override string GetAddUrl()
		{
			return this.url;
		}
		
		internal override string GetModelName()
		{
			return "events;prices";
		}
		
		internal override bool IsSendSpinner()
		{
			return false;
		}
	}
