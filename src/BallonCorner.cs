/// <summary>
/// The corner of a tooltip balloon, placed at the left, middle or right of the balloon's edge.
/// </summary>
class BallonCorner
{
	public enum ECornerAlign
	{
		left,
		centr,
		right
	}
}
