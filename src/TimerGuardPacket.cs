/// <summary>
/// Packet addressed to guard/timer/ with model names current_user;user.
/// </summary>
class TimerGuardPacket : Packet
{
    internal TimerGuardPacket()
    {

    }

    internal override string GetAddUrl()
    {
        return "guard/timer/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
