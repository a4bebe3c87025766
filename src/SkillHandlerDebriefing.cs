/// <summary>
/// A fighter's skills after the battle; the defender's defence includes his wall.
/// </summary>
public class SkillHandlerDebriefing : SkillHandler
{
	internal void Init(CharacterInfo player, int wallDefence)
	{
		ShowSkills(player, wallDefence);
	}
}
