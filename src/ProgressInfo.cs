/// <summary>
/// Progress bar data: a maximum, a current value and a text that starts empty.
/// </summary>
internal class ProgressInfo
{
	public int max_value;

	public int curr_value;

	public string text;

	public ProgressInfo()
	{
		text = string.Empty;
	}
}
