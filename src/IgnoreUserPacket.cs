/// <summary>
/// Adds the user with the given id to the chat ignore list; the model name lists both current_user
/// and user.
/// </summary>
internal class IgnoreUserPacket : Packet
{
    internal IgnoreUserPacket(int id)
    {
        this.m_form.AddParam("ignored_id", id);
    }

    internal override string GetAddUrl()
    {
        return "chat/add_to_ignore/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
