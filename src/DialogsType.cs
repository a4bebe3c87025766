/// <summary>
/// Market dialogs, as window ids.
/// </summary>
static class DialogsType
{
	internal const int no_free_space = 310;
	internal const int member_buy_ingr_ask = 311;
	internal const int market_item_bought = 312;
}
