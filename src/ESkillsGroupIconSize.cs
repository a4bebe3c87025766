/// <summary>
/// Sizes of items in 'data/icons_64x64.png'.
/// </summary>

public enum ESkillsGroupIconSize{
	/// <summary>
	/// The value is 0 to 2, with lagre as the largest.
	/// </summary>
	small,
	middle,
	lagre
}
