/// <summary>
/// Posts the number of hours to guard/resume_guarding/, naming the current_user and user models.
/// </summary>
internal class ResumeGuardingPacket : Packet
{
	internal ResumeGuardingPacket(int hours)
	{
		base.m_form.AddParam("hours", hours);
	}

	internal override string GetAddUrl()
	{
		return "guard/resume_guarding/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
