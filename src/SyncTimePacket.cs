/// <summary>
/// Packet for sync_time/ that adds one parameter named empty and returns false from IsSendScreenId.
/// </summary>
class SyncTimePacket : Packet
{
    internal SyncTimePacket()
        : base()
    {
        m_form.AddParam("empty", string.Empty);
    }

    internal override string GetAddUrl()
    {
        return "sync_time/";
    }

    protected override bool IsSendScreenId()
    {
        return false;
    }
}
