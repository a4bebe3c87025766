/// <summary>
/// Asks player/check_name/ about the given name and reads back a user_exists model.
/// </summary>
internal class CheckNamePacket : Packet
{
    internal CheckNamePacket(string name)
    {
        this.m_form.AddParam("name", name);
    }

    internal override string GetAddUrl()
    {
        return "player/check_name/";
    }

    internal override string GetModelName()
    {
        return "user_exists";
    }
}
