/// <summary>
/// Holds one string, empty until set.
/// </summary>
internal class TextHolder2
{
	internal string Text;
	public TextHolder2()
	{
		Text = string.Empty;
		return;
	}
}
