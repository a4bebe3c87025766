/// <summary>
/// shrooms, gold and same gift enums finished decorated...mostly...
/// usualy used in DataStorage
/// </summary>
public enum Ecurrency {
    /// <summary>
    /// gold and money1 are both 0, and shrooms and money2 are both 1; count is 2.
    /// </summary>
    gold	 = 0,
    money1	 = 0,
    shrooms  = 1,
    money2	 = 1,
    count
}
