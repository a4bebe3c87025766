/// <summary>
/// Alignment of icons and text for NamesGroup object.
/// </summary>

public enum ESkillsGroupValueAlligment{
	/// <summary>
	/// left is 0, the default.
	/// </summary>
	left,
	center,
	right
}
