/// <summary>
/// Plain holder of fight rewards and defence flags, all in public fields.
/// </summary>
public class FightResult
{
	public int gold;
	public int shrooms;
	public int minions;
	public int money4;
	public int exp;
	public int wall_defence;
	public bool opponent_defence;
	public bool user_defence;

	public FightResult()
	{
	}
}
