/// <summary>
/// Inventory dialogs, as window ids.
/// </summary>
static class EWindowID
{
	/// <summary>
	/// Window ids run from 320 through 328 without gaps. EDialogID uses 315 and EWindowMsgId starts
	/// at 330, so these ranges do not overlap.
	/// </summary>
	internal const int ExpandWindow = 320;
	internal const int ItemPlayerLevelRestrict = 321;
	internal const int AcceptMagicDiscount = 322;
	internal const int ComposeMagicalDiscountConfirm = 323;
	internal const int queststart_failure = 324;
	internal const int WarningQuestPossible_ = 325;
	internal const int PotionSpeedIsAlreadyBuyedException = 326;
	internal const int LackofGoldWindow = 327;
	internal const int LackOfGemsWindow = 328;
}
