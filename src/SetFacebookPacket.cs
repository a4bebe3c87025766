/// <summary>
/// Sends a Facebook id and access token to player/set_facebook/, then sets up the form with the
/// current server address through InitForm.
/// </summary>
internal class SetFacebookPacket : Packet
{
	internal SetFacebookPacket(string id, string access_token)
	{
		base.m_form.AddParam("facebook_id", id);
		base.m_form.AddParam("access_token", access_token);
		Packet.InitForm(base.m_form, StartupScreen.CurrentServerUrl);
	}

	internal override string GetAddUrl()
	{
		return "player/set_facebook/";
	}
}
