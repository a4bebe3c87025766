/// <summary>
/// Команда на открытие окна колеса фортуны
/// </summary>
class WheelInitPacket : Packet
{
    internal WheelInitPacket()
        : base()
    {
    }

    /// <summary>
    /// Opens the fortune wheel. The packet has no form fields.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "fair/init_wheel/";
    }

    internal override string GetModelName()
    {
        return "wheel_of_fortune";
    }
}
