/// <summary>
/// Requests player/prices/ without a spinner and reads back the events and prices models.
/// </summary>
internal class PricesPacket : Packet
{
	private string url;
	
	internal PricesPacket()
	{
		this.url = string.Empty;
		// The URL is held in a field but is fixed at construction.
		this.url = "player/prices/";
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
