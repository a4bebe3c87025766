/// <summary>
/// Команда на открытие жкрана "Наперстки"
/// </summary>
class ThimblesInitPacket : Packet
{
    internal ThimblesInitPacket()
        : base()
    {
    }

    /// <summary>
    /// Opens the thimbles screen. The packet has no form fields.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "fair/init_thimbles/";
    }

    internal override string GetModelName()
    {
        return "init_thimbles";
    }
}
