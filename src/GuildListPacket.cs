/*
 * Request to guild/list/ that passes the given referral string as its only parameter of its own.
 */
using UnityEngine;

internal class GuildListPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "guild/list/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }

    internal GuildListPacket(string referral)
        : base()
    {
        this.m_form.AddParam("referral", referral);
    }
}
