/// <summary>
/// Holds a projectile's start point, velocity, angle and a dragon flag.
/// </summary>
internal class ProjectileState
{
	public bool dragon;

	public float velocity;

	public float startX;

	public float startY;

	public float angle;
}
