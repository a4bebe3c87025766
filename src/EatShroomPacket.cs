/// <summary>
/// Sends fight/eat_shroom/ and reads back current_user.
/// </summary>
internal class EatShroomPacket : Packet
{
    internal EatShroomPacket(string id)
    {
        // An empty id adds no id parameter; a null id is still added.
        if (id != string.Empty)
        {
            this.m_form.AddParam("id", id);
        }
    }

    internal override string GetAddUrl()
    {
        return "fight/eat_shroom/";
    }

    internal override string GetModelName()
    {
        return "current_user";
    }
}
