/*
 * Builds a shop/buy/ request whose items parameter is a JSON array. One constructor serializes
 * each Item with amount 0, and the other joins strings that are already serialized. Commas go only
 * between entries, so an empty list gives [] and one item gives [x].
 */
using System.Collections.Generic;
using UnityEngine;

internal class BuyItemsPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "shop/buy/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }

    internal BuyItemsPacket(List<Item> items)
        : base()
    {
        string text = "[";
        int num = 0;
        foreach (Item current in items)
        {
            text += current.ToJsonWithAmount(0);
            if (num < items.Count - 1)
            {
                text += ",";
            }

            num++;
        }

        text += "]";
        // The array is written through Debug.LogError only when World.UseDebugLog is set.
        if (World.UseDebugLog)
        {
            Debug.LogError("PacketBuyItems " + text);
        }

        this.m_form.AddParam("items", text);
    }

    internal BuyItemsPacket(List<string> items)
        : base()
    {
        string text = "[";
        int num = 0;
        foreach (string current in items)
        {
            text += current;
            if (num < items.Count - 1)
            {
                text += ",";
            }

            num++;
        }

        text += "]";
        if (World.UseDebugLog)
        {
            Debug.LogError("PacketBuyItems " + text);
        }

        this.m_form.AddParam("items", text);
    }
}
