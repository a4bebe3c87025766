/// <summary>
/// Lists the position, Z rotation and scale axes, plus an enable flag, as animation parameters.
/// </summary>
public enum EAnimationParametr
{
	positionX,
	positionY,
	positionZ,
	rotateZ,
	scaleX,
	scaleY,
	scaleZ,
	enable
}
