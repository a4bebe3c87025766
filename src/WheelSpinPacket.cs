/// <summary>
/// Команда на запуск "Колеса фортуны"
/// </summary>
class WheelSpinPacket : Packet
{
    /// <summary>
    /// No body is sent. The reply is read under wheel_of_fortune_result.
    /// </summary>
    internal WheelSpinPacket()
        : base()
    {

    }

    /// <summary>
    /// Запрещается показывать вращалку для колеса - покрутил и вращаешь
    /// </summary>
    internal override bool IsSendSpinner()
    {
        return false;
    }

    internal override string GetAddUrl()
    {
        return "fair/play_wheel/";
    }

    internal override string GetModelName()
    {
        return "wheel_of_fortune_result";
    }
}
