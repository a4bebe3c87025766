/*
 * Request to player/delete/ with no parameters of its own; its model list adds exit to user and
 * current_user.
 */
using UnityEngine;

internal class DeletePlayerPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "player/delete/";
    }

    internal override string GetModelName()
    {
        return "user;current_user;exit";
    }
}
