/// <summary>
/// Item type
/// </summary>

public enum EItemType {
	/// <summary>
	/// invalid is 0; helmet starts at 1.
	/// </summary>
	invalid,
	helmet,
	amulet,
	armor,
	weapon,
	shield,
	ring,
	potions,
    boost
}
