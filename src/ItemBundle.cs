/// <summary>
/// Pairs an item handler with a TransferKind callback value.
/// </summary>
internal class ItemBundle
{
	internal ItemHandler Handler;

	internal TransferKind Callback;
}
