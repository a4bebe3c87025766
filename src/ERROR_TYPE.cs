/// <summary>
/// Kinds of server error the screens tell apart; invalid is every other error.
/// </summary>
internal enum ERROR_TYPE
{
	invalid = 0,
	BOW_NOT_ENOUGH_FUNDS = 1
}
