/*
 * Builds a shop/sale/ request whose ids parameter is a comma-separated list of item uids with no
 * brackets. The Item constructor reads each item's Uid, and the string constructor joins the given
 * ids unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SellItemsPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "shop/sale/";
    }

    internal override string GetModelName()
    {
        return "user;current_user";
    }

    internal SellItemsPacket(List<Item> _m_arr)
        : base()
    {
        string text = string.Empty;
        int num = 0;
        List<Item> list = new List<Item>();
        // Null items are dropped first, so the comma count matches the items actually written; for
        // a, null, b the result is a's uid and b's uid separated by one comma.
        foreach (Item current in _m_arr)
        {
            if (current != null)
            {
                list.Add(current);
            }
        }

        foreach (Item current2 in list)
        {
            text += current2.Uid;
            if (num < list.Count - 1)
            {
                text += ",";
            }

            num++;
        }

        if (World.UseDebugLog)
        {
            Debug.LogError("IDS ----- " + text);
        }

        this.m_form.AddParam("ids", text);
    }

    internal SellItemsPacket(List<string> m_arr)
        : base()
    {
        string text = string.Empty;
        int num = 0;
        foreach (string current in m_arr)
        {
            text += current;
            if (num < m_arr.Count - 1)
            {
                text += ",";
            }

            num++;
        }

        this.m_form.AddParam("ids", text);
    }
}
