/// <summary>
/// Posts the building name to mansion/buy/ in the building field and names userbuilding as the
/// model.
/// </summary>
internal class BuyBuildingPacket : Packet
{
	internal BuyBuildingPacket(string _name)
	{
		base.m_form.AddParam("building", _name);
	}

	internal override string GetAddUrl()
	{
		return "mansion/buy/";
	}

	internal override string GetModelName()
	{
		return "userbuilding";
	}
}
