/// <summary>
/// Ends the friendship with the player of the given id via player/delete_friendship/ and reads back
/// current_user.
/// </summary>
internal class DeleteFriendshipPacket : Packet
{
    internal DeleteFriendshipPacket(int id)
    {
        this.m_form.AddParam("with", id);
    }

    internal override string GetAddUrl()
    {
        return "player/delete_friendship/";
    }

    internal override string GetModelName()
    {
        return "current_user";
    }
}
