/// <summary>
/// Parameterless request to player/close_activity/ that is sent without the screen id.
/// </summary>
internal class CloseActivityPacket : Packet
{
    protected override bool IsSendScreenId()
    {
        return false;
    }

    internal override string GetAddUrl()
    {
        return "player/close_activity/";
    }
}
