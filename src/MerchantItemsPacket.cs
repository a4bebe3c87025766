/// <summary>
/// Asks shop/items/ for the merchant model without a spinner, sending a cat parameter when one is
/// passed.
/// </summary>
internal class MerchantItemsPacket : Packet
{
	internal MerchantItemsPacket()
	{
	}

	internal MerchantItemsPacket(string cat)
	{
		base.m_form.AddParam("cat", cat);
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "shop/items/";
	}

	internal override string GetModelName()
	{
		return "merchant";
	}
}
