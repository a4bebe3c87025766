/// <summary>
/// Turns a gold and shroom cost pair into icon markup. Each non-zero amount gets its icon and
/// colour, two amounts are joined by two spaces, and {0, 0} gives an empty string.
/// </summary>
internal class PriceFormatter
{
	internal static string FormatCost(int[] cost)
	{
		string goldText = string.Empty;
		string shroomText = string.Empty;
		int gold = cost[0];
		int shrooms = cost[1];
		if (gold != 0)
		{
			goldText = "[i:i_s_gold] [e9b93d]" + gold + "[-]";
		}
		if (shrooms != 0)
		{
			shroomText = "[i:i_s_shroo] [dc66c2]" + shrooms + "[-]";
		}
		if (gold != 0 && shrooms != 0)
		{
			return string.Format("{0}  {1}", goldText, shroomText);
		}
		if (gold != 0)
		{
			return goldText;
		}
		if (shrooms != 0)
		{
			return shroomText;
		}
		return string.Empty;
	}
}
