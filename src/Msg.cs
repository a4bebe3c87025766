/// <summary>
/// Gift window texts, as locale ids; info_from_giftshop is a window id.
/// </summary>
static class Msg
{
	internal const int has_sent_you = 1808;
	internal const int received_gift_form = 2100;
	internal const int rank = 2101;
	internal const int sentgift_description = 2102;
	internal const int shop_msg_text = 2103;
	internal const int level_from = 2104;
	internal const int lifetime_hours = 2105;
	internal const int lifetime_days_hours = 2106;
	internal const int lifetime_days = 2107;
	internal const int info_from_giftshop = 2099;
}
