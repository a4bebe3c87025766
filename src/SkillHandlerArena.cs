/// <summary>
/// The opponent's skills in the arena, each in red where it beats the hero's and in green where
/// it does not.
/// </summary>
public class SkillHandlerArena : SkillHandler
{
	private CharacterInfo m_Hero;

	internal void InitHero(CharacterInfo hero)
	{
		m_Hero = hero;
	}

	internal void Init(CharacterInfo opponent)
	{
		ShowSkills(opponent, 0);
		if (opponent == null || m_Hero == null)
		{
			return;
		}
		for (int i = 0; i < m_Values.Length; i++)
		{
			SkillID id = (SkillID)(i + 1);
			string color = GetValue(opponent, id, 0) > GetValue(m_Hero, id, 0) ? "[ff0000]" : "[00ff00]";
			m_Values[i].text = color + m_Values[i].text + "[-]";
		}
	}
}
