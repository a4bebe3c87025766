/// <summary>
/// The EIcons enum is the basis for generating labels with icons
/// </summary>

public enum EIcons {
	/// <summary>
	/// Even values are shrooms and odd values are gold; minion is 6.
	/// </summary>
	shrooms_big = 0,
	gold_big = 1,
	shrooms_midle = 2,
	gold_midle = 3,
	shrooms_small = 4,
	gold_small = 5,
	minion = 6
}
