/*
 * Requests the guild list with no parameters; the reply's model name is "guild_list".
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

class GuildListRequestPacket : Packet {

    public GuildListRequestPacket()
    : base()
    {           
    }

    internal override string GetAddUrl()
    {
        return "guild/list/";
    }

    internal override string GetModelName()
    {
        return "guild_list";
    }

}
