/// <summary>
/// ETutorEx -- further reasons to launch tutorial
/// </summary>
public enum ETutorEx {
    /// <summary>
    /// Values are fixed from 24; LevelUp is 29 and MansionStarn is 30.
    /// </summary>
    TavernStart = 24,
    CaveStart = 27,
    GuardingStarn = 28,
    LevelUp,
    MansionStarn,
}
