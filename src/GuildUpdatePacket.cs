/// <summary>
/// Sends a guild's name, its description (as desc) and its flag to guild/update/ and reads back the
/// guild model.
/// </summary>
internal class GuildUpdatePacket : Packet
{
    internal GuildUpdatePacket(string name, string descr, string flag)
    {
        this.m_form.AddParam("name", name);
        this.m_form.AddParam("desc", descr);
        this.m_form.AddParam("flag", flag);
    }

    internal override string GetAddUrl()
    {
        return "guild/update/";
    }

    internal override string GetModelName()
    {
        return "guild";
    }
}
