/// <summary>
/// Методы подбора оппонентов
/// </summary>

public enum ESearchOpponentType {
    /// <summary>
    /// strong is 0, the default search.
    /// </summary>
    strong,
    name,
    equal,
    weak,
    random,
    zombie,
    id,
}
