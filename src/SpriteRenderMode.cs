/// <summary>
/// Sprite render mode
/// </summary>
public enum SpriteRenderMode {
    /// <summary>
    /// Members are listed out of numeric order: AlphaKey is 0 and the others fill 1 to 15.
    /// </summary>
    Additive = 1,
    AlphaBlend = 3,
    AlphaBlendPremultiply = 4,
    AlphaKey = 0,
    /// <summary>
    /// None is -1, below every other mode.
    /// </summary>
    None = -1,
    SoftAdditive = 2,
    DefaultTexture = 5,
    UserRenderMode02 = 6,
    UserRenderMode03 = 7,
    UserRenderMode04 = 8,
    UserRenderMode05 = 9,
    UserRenderMode06 = 10,
    UserRenderMode07 = 11,
    UserRenderMode08 = 12,
    UserRenderMode09 = 13,
    UserRenderMode10 = 14,
    UserRenderMode11 = 15
};
