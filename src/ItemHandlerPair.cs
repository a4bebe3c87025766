/// <summary>
/// Holds two ItemHandler references, one under m_takeOff and one under m_takeOn.
/// </summary>
internal class ItemHandlerPair
{
    public ItemHandler m_takeOff;

    public ItemHandler m_takeOn;
}
