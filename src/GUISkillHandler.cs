/// <summary>
/// The hero's own skills on the hero and merchant screens: each value with what the boosts add.
/// </summary>
public class GUISkillHandler : SkillHandler
{
	// The list shows the hero's skills as soon as it is there.
	void Start()
	{
		ClusterCurrentSkills();
	}

	internal void ClusterCurrentSkills()
	{
		CharacterInfo hero = World.GetCharacter();
		for (int i = 0; i < m_Values.Length; i++)
		{
			SkillID id = (SkillID)(i + 1);
			m_Values[i].text = hero.GetSkill(id) + " " + hero.FormatBoostBonusText(id);
		}
	}
}
