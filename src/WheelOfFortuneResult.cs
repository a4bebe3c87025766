/// <summary>
/// Display data for a wheel prize: a texture name or a sprite name, a name, and a count. The
/// constructor's empty defaults are overwritten by its arguments.
/// </summary>
public class WheelOfFortuneResult
{
	public string textureName;

	public string spriteName;

	public string name;

	public int count;

	public WheelOfFortuneResult(string _textureName, string _spriteName, string _name, int _count)
	{
		this.textureName = string.Empty;
		this.spriteName = string.Empty;
		this.name = string.Empty;
		this.textureName = _textureName;
		this.spriteName = _spriteName;
		this.name = _name;
		this.count = _count;
	}
}
