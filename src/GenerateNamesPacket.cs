/// <summary>
/// Asks for count generated names; male sends gender m and any other gender sends f.
/// </summary>
internal class GenerateNamesPacket : Packet
{
	internal GenerateNamesPacket(EGender _gender, int count)
	{
		string value = ((_gender != EGender.male) ? "f" : "m");
		m_form.AddParam("gender", value);
		m_form.AddParam("cnt", count);
	}

	internal override string GetAddUrl()
	{
		return "player/generate_name/";
	}

	internal override string GetModelName()
	{
		return "name;generated_names";
	}
}
