/// <summary>
/// Parameterless request for the races' default parameters, naming the races and race models.
/// </summary>
internal class RacesDefaultParamsPacket : Packet
{
	internal RacesDefaultParamsPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "player/races_default_params/";
	}

	internal override string GetModelName()
	{
		return "races;race";
	}
}
