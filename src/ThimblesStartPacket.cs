/// <summary>
/// Команда на запуск "Наперстки"
/// </summary>
class ThimblesStartPacket : Packet
{
    internal ThimblesStartPacket(int bet)
        : base()
    {
        // The bet goes out as the form field money1. The value is not checked here.
        m_form.AddParam("money1", bet);
    }

    /// <summary>
    /// Наперстки - всегда при включении
    /// запрещено вращательное окно
    /// </summary>
    internal override bool IsSendSpinner()
    {
        return false;
    }

    internal override string GetAddUrl()
    {
        return "fair/start_thimbles";
    }

    internal override string GetModelName()
    {
        return "start_thimbles";
    }
}
