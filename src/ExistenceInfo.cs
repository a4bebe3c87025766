/// <summary>
/// Holds a single flag, is_exist, read from data.
/// </summary>
internal class ExistenceInfo
{
	public bool is_exist;
}
