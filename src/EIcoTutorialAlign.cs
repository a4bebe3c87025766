/// <summary>
/// Tutorial icon placements 0 to 4, with centr at 2.
/// </summary>
public enum EIcoTutorialAlign {
	left_top = 0,
	right_top = 1,
	centr = 2,
	right_bottom = 3,
	left_bottom = 4,
}
