/// <summary>
/// Holds one bool flag, false until set.
/// </summary>
internal class FlagHolder
{
	internal bool enabled;
	public FlagHolder()
	{
		return;
	}
}
