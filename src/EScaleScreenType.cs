/// <summary>
/// Screen scaling axis: none at 0, then width and height.
/// </summary>
public enum EScaleScreenType {
		none,
		width,
		height
}
