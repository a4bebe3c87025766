/// <summary>
/// Layer sequence for sprite animation
/// </summary>
public enum SpriteAnimationComponentLayer {
	/// <summary>
	/// The implicit values are 0 to 20, matching each number in the name.
	/// </summary>
	Layer0,
	Layer1,
	Layer2,
	Layer3,
	Layer4,
	Layer5,
	Layer6,
	Layer7,
	Layer8,
	Layer9,
	Layer10,
	Layer11,
	Layer12,
	Layer13,
	Layer14,
	Layer15,
	Layer16,
	Layer17,
	Layer18,
	Layer19,
	Layer20,
};
