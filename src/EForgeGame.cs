/// <summary>
/// game 3x3/4x4 enum
/// </summary>

public enum EForgeGame {
    /// <summary>
    /// game3x3 is 0, so it is the default board size.
    /// </summary>
    game3x3,
    game4x4
};
