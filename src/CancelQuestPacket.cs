/*
 * Request to tavern/cancel_quest/ with no parameters of its own, naming the user and current_user
 * models.
 */
using UnityEngine;

internal class CancelQuestPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "tavern/cancel_quest/";
    }

    internal override string GetModelName()
    {
        return "user;current_user";
    }
}
