/// <summary>
/// Two modes: normal is 0 and extention is 1.
/// </summary>
public enum Emode {
    normal,
    extention
}
