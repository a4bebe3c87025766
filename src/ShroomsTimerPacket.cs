/// <summary>
/// Packet with no added parameters for shrooms_cave/timer/, whose model name string is
/// current_user;user.
/// </summary>
class ShroomsTimerPacket : Packet
{
    internal ShroomsTimerPacket()
        : base()
    {
    }

    internal override string GetAddUrl()
    {
        return "shrooms_cave/timer/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
