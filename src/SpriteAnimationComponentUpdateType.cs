/// <summary>
/// When does animation component take control on image?
/// </summary>

public enum SpriteAnimationComponentUpdateType {
    /// <summary>
    /// PreUpdateComponent is 0, the default.
    /// </summary>
    PreUpdateComponent, //Update image parameters before Update()
	PostUpdateComponent	//Update image parameters after Update()
};
