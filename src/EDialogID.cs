/// <summary>
/// Hero screen dialogs, as window ids.
/// </summary>
static class EDialogID
{
	internal const int hero_accept_name = 315;
}
