/// <summary>
/// Holds two SlotHandler references, one under src and one under dest.
/// </summary>
internal class SlotMove
{
    public SlotHandler dest;

    public SlotHandler src;
}
