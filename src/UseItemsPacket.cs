/*
 * Builds a request to the shop's use address that sends the items to use as one comma-joined ids
 * form field. The constructors differ only in where the ids come from: a single id with a confirm
 * flag, a list of items by Uid (optionally flagged as the owner's), or a list of id strings.
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

class UseItemsPacket : Packet
{

    bool m_IsOwner;

    internal UseItemsPacket(string id, bool confirm)
    {
        m_form.AddParam("ids", id);
        m_form.AddParam("confirm", confirm ? "true" : "false");
    }



    internal UseItemsPacket(List<Item> items)
    {
        String s = string.Empty;
        // The comma goes only between entries: Uids 5, 7 and 9 give "5,7,9", and an empty list
        // sends an empty string.
        for (int i = 0; i < items.Count; i++)
        {
            s += items[i].Uid;

            if (i < items.Count - 1)
                s += ",";         
        }

        if (World.UseDebugLog)
        {

            Debug.LogError(" use query======== " + s);
        }

        m_form.AddParam("ids", s);
    }

    internal UseItemsPacket(List<Item> items, bool _owner)
    {
        // Only this constructor sets the owner flag; the others leave it false, and IsOwner
        // returns that value.
        m_IsOwner = _owner;
        String s = string.Empty;
        for (int i = 0; i < items.Count; i++)
        {
            s += items[i].Uid;

            if (i < items.Count - 1)
                s += ",";         
        }

        if (World.UseDebugLog)
        {

            Debug.LogError(" use query======== " + s);
        }

        m_form.AddParam("ids", s);
    }

    internal UseItemsPacket(List<string> items)
    {
        String s = string.Empty;
        for (int i = 0; i < items.Count; i++)
        {
            s += items[i];

            if (i < items.Count - 1)
                s += ",";
        }

        if (World.UseDebugLog)
        {
            Debug.LogError("1 use query======== " + s);
        }

        m_form.AddParam("ids", s);
    }

    internal override bool IsOwner()
    {
        return m_IsOwner;
    }

    internal override string GetAddUrl()
    {
        return "shop/use/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
};

/* код для улучшения зданий */
