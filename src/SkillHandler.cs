using UnityEngine;

/// <summary>
/// Shows a player's five skills (attack, defence, agility, health, luck), boosts included; with
/// no player the values are cleared.
/// </summary>
public class SkillHandler : MonoBehaviour
{
	[SerializeField]
	protected UILabel[] m_Values = new UILabel[0];

	internal void SetPlayer(CharacterInfo player)
	{
		ShowSkills(player, 0);
	}

	/// <summary>
	/// The wall's defence, when given, is added to the defence skill.
	/// </summary>
	protected void ShowSkills(CharacterInfo player, int wallDefence)
	{
		for (int i = 0; i < m_Values.Length; i++)
		{
			m_Values[i].text = player == null ? string.Empty : GetValue(player, (SkillID)(i + 1), wallDefence).ToString();
		}
	}

	protected static int GetValue(CharacterInfo player, SkillID id, int wallDefence)
	{
		int value = player.GetSkill(id) + player.GetBoostBonus(id);
		if (id == SkillID.defence)
		{
			value += wallDefence;
		}
		return value;
	}
}
