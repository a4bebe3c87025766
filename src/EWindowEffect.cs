/// <summary>
/// Window transition effects with none at 0; each effect has In and Out forms, and shear and
/// rotation also come in P and M variants.
/// </summary>
public enum EWindowEffect
{
	none,
	HeigthIn,
	WidthIn,
	HeigthOut,
	WidthOut,
	TopIn ,
	TopOut,
	BottomIn,
	BottomOut,
	LeftIn,
	LeftOut,
	RightIn,
	RightOut,
    ShearXInP,
    ShearXOutP,
    ShearYInP,
    ShearYOutP,
    ShearXInM,
    ShearXOutM,
    ShearYInM,
    ShearYOutM,
    RotationP360In,
    RotationM360In,
    RotationP180In,
    RotationM180In,
    RotationP360Out,
    RotationM360Out,
    RotationP180Out,
    RotationM180Out
}
