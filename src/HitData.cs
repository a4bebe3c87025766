/// <summary>
/// Builds a JSON hit fragment with the damage and the names of the hit target and weapon, plus a
/// trailing comma when asked; group_count starts at 5 and the weapon at invalid.
/// </summary>
internal class HitData : PacketDataBase
{
	public HitData()
	{
		this.group_count = 5;
		this.m_weapon = AttackKind.invalid;
	}

	internal override string GetData(bool comma)
	{
		return "{ \"hit\": { \"damage\":" + this.m_Damage.ToString() + " , \"hit_target\":\"" + this.m_Hit.ToString() + "\" , \"weapon\":\"" + this.m_weapon.ToString() + "\"} }" + ((!comma) ? string.Empty : ",");
	}

	public int group_count;

	public int group_id;

	public AttackKind m_weapon;

	public EHitTarget m_Hit;

	public int m_Damage;
}
