/// <summary>
/// Animation type for AnimationComponent
/// </summary>

public enum SpriteAnimationCurveType {
	/// <summary>
	/// KeyframeIndex is 0; the other entries drive transform or colour channels.
	/// </summary>
	KeyframeIndex,	//Animation
	PositionX,		//X coord
	PositionY,		//Y coord
	Rotate,			//Rotation
	ScaleX,			//length
	ScaleY,			//height
	ColorR,			//red
	ColorG,			//green
	ColorB,			//blue
	ColorA,			//alpha
	ShearX,
	ShearY
};
