/*
 * Builds a shop/take_off/ request whose ids parameter is a comma-separated list, made either from
 * item uids or from given id strings.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TakeOffPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "shop/take_off/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }

    internal TakeOffPacket(List<Item> lst)
        : base()
    {
        string text = string.Empty;
        for (int i = 0; i < lst.Count; i++)
        {
            text = text + lst[i].Uid;
            // A comma follows every entry but the last, so an empty list sends an empty ids value.
            if (i < lst.Count - 1)
            {
                text += ",";
            }
        }

        this.m_form.AddParam("ids", text);
        // The ids are always logged through Debug.Log, with no UseDebugLog check.
        Debug.Log(" ---------------------PacketTakeOff " + text);
    }

    internal TakeOffPacket(List<string> lst)
        : base()
    {
        string text = string.Empty;
        for (int i = 0; i < lst.Count; i++)
        {
            text += lst[i];
            if (i < lst.Count - 1)
            {
                text += ",";
            }
        }

        this.m_form.AddParam("ids", text);
        Debug.Log(" ---------------------PacketTakeOff " + text);
    }
}
