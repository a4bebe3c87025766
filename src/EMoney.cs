/// <summary>
/// The player's currencies by their server number: Gold2 is money2, the shrooms.
/// </summary>
internal enum EMoney
{
	Gold2 = 2
}
