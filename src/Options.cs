/// <summary>
/// Holds an enabled flag starting true, a text starting empty and an item array.
/// </summary>
internal class Options
{
	public Options()
	{
		this.enabled = true;
		this.text = string.Empty;
	}

	internal bool enabled;

	internal string[] items;

	internal string text;
}
