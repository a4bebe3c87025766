/// <summary>
/// Loads the market index, optionally for one category, as an owner request that shows no spinner.
/// </summary>
internal class MarketIndexPacket : Packet
{
	internal MarketIndexPacket()
	{
	}

	internal MarketIndexPacket(string cat)
	{
		m_form.AddParam("cat", cat);
	}

	internal override bool IsOwner()
	{
		return true;
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "market/index/";
	}

	internal override string GetModelName()
	{
		return "market";
	}
}
