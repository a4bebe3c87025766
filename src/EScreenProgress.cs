/// <summary>
/// GUI screen progress states
/// </summary>
public enum EScreenProgress {
    /// <summary>
    /// invalid is 0, before init.
    /// </summary>
    invalid,
    init,
    done
}
