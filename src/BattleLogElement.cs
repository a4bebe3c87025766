/// <summary>
/// One round of a fight: who struck, for how much, and how (EActionType names such as attack,
/// critical_attack, double_hit, dodge or block).
/// </summary>
public class BattleLogElement
{
	internal bool HeroAttacks;
	internal int Damage;
	internal EActionType Action;
}
