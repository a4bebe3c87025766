/// <summary>
/// Sends a data string and its signature to the dealer's v3 shroom market purchase endpoint, naming
/// the market_v3 model.
/// </summary>
internal class BuyShroomsMarketV3Packet : Packet
{
	private string resultData;

	internal BuyShroomsMarketV3Packet(string singData, string signature)
	{
		resultData = string.Empty;
		m_form.AddParam("data", singData);
		m_form.AddParam("signature", signature);
	}

	internal override string GetAddUrl()
	{
		return "dealer/buy_shrooms_market_v3/";
	}

	internal override string GetModelName()
	{
		return "market_v3";
	}
}
