/// <summary>
/// RPG-Hero skill enum
/// </summary>

public enum SkillID {
	invalid = 0,
	attack,
	/// <summary>
	/// attack is implicitly 1, so these match the commented values 2 to 6.
	/// </summary>
	defence,	//=			2,	//EC_DEFENCE
	agility,	//=			3,	//EC_AGILITY
	health,		//=			4,	//EC_HEALTH
	luck,		//=			5,	//EC_LUCK
	level,		//=			6,	//APP can not use!//EC_LEVEL
	/// <summary>
	/// count is 7.
	/// </summary>
	count,
}
