/// <summary>
/// Hands out increasing long IDs from a static counter: the first GetID call returns 1, and each
/// later call returns one more.
/// </summary>
class IdGenerator
{
	static long lastId;

	public IdGenerator()
	{
	}

	static IdGenerator()
	{
	}

	internal static long GetID()
	{
		IdGenerator.lastId += 1L;
		return IdGenerator.lastId;
	}
}
