/// <summary>
/// Holds a timer and an animation value that starts as idle.
/// </summary>
internal class DragonState
{
	public DragonState()
	{
		this.animation = EDragonAnim.idle;
	}

	private float timer;

	private EDragonAnim animation;
}
