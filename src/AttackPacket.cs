/// <summary>
/// Sends an attack on an id, with a null or empty id sent as "0", and reads back fight_log.
/// </summary>
internal class AttackPacket : Packet
{
	internal AttackPacket(string id)
	{
		if (id == null || id == string.Empty)
		{
			id = "0";
		}
		this.m_form.AddParam("id", id);
	}
	
	internal override string GetAddUrl()
	{
		return "fight/attack/";
	}
	
	internal override string GetModelName()
	{
		return "fight_log";
	}
}
