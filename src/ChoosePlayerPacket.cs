/*
 * Request to player/choose_player/ that sends the given player id as its only parameter of its
 * own, naming the user and current_user models.
 */
using UnityEngine;

internal class ChoosePlayerPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "player/choose_player/";
    }

    internal override string GetModelName()
    {
        return "user;current_user";
    }

    internal ChoosePlayerPacket(string id)
        : base()
    {
        this.m_form.AddParam("id", id);
    }
}
