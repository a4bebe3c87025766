/// <summary>
/// Holds a title id and a key, which starts as an empty string.
/// </summary>
public class ItemEx
{
	public int titleID;

	public string key;

	public ItemEx()
	{
		this.key = string.Empty;
	}
}
