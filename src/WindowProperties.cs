/// <summary>
/// Layout of a window drawn from markup: caption, markup content, place and size in percent of the
/// screen, and its frame style.
/// </summary>
class WindowProperties
{
	internal string caption = string.Empty;

	internal string content = string.Empty;

	internal float left;

	internal float top;

	internal float width;

	internal float heigth;

	internal int wndx;

	internal int wndy;

	internal bool isModal;

	internal EWindowStyle style;
}
