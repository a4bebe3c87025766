/// <summary>
/// Wraps one item handler, stored by the constructor.
/// </summary>
internal class ItemHolder
{
	internal ItemHandler Handler;

	internal ItemHolder(ItemHandler it)
	{
		Handler = it;
	}
}
