/// <summary>
/// Holds a name, starting empty, and a level number.
/// </summary>
internal class LevelName
{
	public LevelName()
	{
		this.m_Name = string.Empty;
	}

	public string m_Name;

	public int m_Level;
}
