/// <summary>
/// Three window frame styles, numbered 0 to 2 in order.
/// </summary>
public enum EWindowStyle
{
	DecorFrame,
	SingleFrame,
	TutorialFrame
}
