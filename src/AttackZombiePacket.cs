/// <summary>
/// Sends a zombie attack with no parameters to fight/attack_zombie/ and reads back fight_log.
/// </summary>
internal class AttackZombiePacket : Packet
{
	internal AttackZombiePacket()
	{
	}
	
	internal override string GetAddUrl()
	{
		return "fight/attack_zombie/";
	}
	
	internal override string GetModelName()
	{
		return "fight_log";
	}
}
