/// <summary>
/// Arena dialogs, as window ids.
/// </summary>
static class EWindowMsgId
{
	/// <summary>
	/// Twelve consecutive ids, 330 through 341, sit above EWindowID's 320 to 328 range, so no arena
	/// dialog shares an id with an inventory dialog.
	/// </summary>
	internal const int ZOMBIE_BAG_FULL = 330;
	internal const int P3_UP_NEW = 331;
	internal const int RRDIC = 332;
	internal const int TOO_WEAK = 333;
	internal const int TOO_STRONG = 334;
	internal const int TIME_OUT_FIGHTS = 335;
	internal const int NO_FIGHTS = 336;
	internal const int NO_MONEY = 337;
	internal const int SHOP_MUSHROOM_MORE = 338;
	internal const int SHOP_GOLD_MORE_2 = 339;
	internal const int SHOP_MUSHROOM_REQUEST = 340;
	internal const int SHOP_MUSHROOM_3DE_SHOP = 341;
}
