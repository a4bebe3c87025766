/// <summary>
/// Holds a key, starting empty, with a count and a total.
/// </summary>
internal class ItemCounter
{
	internal string key = string.Empty;

	internal int count;

	internal int total;
}
