/*
 * Builds buy-and-use requests whose items parameter is a JSON array of serialized items. Ring
 * items are grouped by Key into ItemStack counters, so each distinct ring is sent once with its
 * count as the amount. Every other item is sent as its own entry with amount 0. BuildItemStrings
 * does the same grouping but returns the entries as separate strings, and the List<string>
 * constructor joins strings of this kind into the array.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BuyAndUsePacket : Packet
{
    internal override string GetAddUrl()
    {
        return "shop/buy_and_use/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }

    internal BuyAndUsePacket(Item it, bool confirm)
        : base()
    {
        string str = "[" + it.ToJsonWithAmount(0) + "]";
        // The confirm parameter is added only when confirm is true, so its value is always "true";
        // when confirm is false the field is left out.
        if (confirm)
        {
            this.m_form.AddParam("confirm", (!confirm) ? "false" : "true");
        }

        this.m_form.AddParam("items", str);
    }

    internal BuyAndUsePacket(List<Item> m_arr)
        : base()
    {
        Dictionary<string, BuyAndUsePacket.ItemStack> dictionary = new Dictionary<string, BuyAndUsePacket.ItemStack>();
        List<Item> list = new List<Item>();
        for (int i = 0; i < m_arr.Count; i++)
        {
            // Example: ring items keyed A, A, B plus one non-ring item give the non-ring entry
            // first, then A with count 2, then B with count 1.
            if (Item.IsRing(m_arr[i]))
            {
                if (!dictionary.ContainsKey(m_arr[i].Key))
                {
                    BuyAndUsePacket.ItemStack value = new BuyAndUsePacket.ItemStack
                    {
                        ItemRef = m_arr[i],
                        count = 1,
                    };
                    dictionary.Add(m_arr[i].Key, value);
                }
                else
                {
                    BuyAndUsePacket.ItemStack stack = dictionary[m_arr[i].Key];
                    // ItemStack is a class, so incrementing through the fetched reference updates
                    // the stored entry.
                    stack.count++;
                }
            }
            else
            {
                list.Add(m_arr[i]);
            }
        }

        // Non-ring items are written first, followed by one entry per ring key in the dictionary's
        // enumeration order.
        string str = "[";
        int num = 0;
        foreach (Item current in list)
        {
            str += current.ToJsonWithAmount(0);
            if (num < m_arr.Count - 1)
            {
                str += ",";
            }

            num++;
        }

        foreach (KeyValuePair<string, BuyAndUsePacket.ItemStack> current2 in dictionary)
        {
            str += current2.Value.ItemRef.ToJsonWithAmount(current2.Value.count);
            // The running index carries over from the first loop, so this comma test covers both
            // groups together.
            if (num < list.Count + dictionary.Count - 1)
            {
                str += ",";
            }

            num++;
        }

        str += "]";
        this.m_form.AddParam("items", str);
    }

    internal BuyAndUsePacket(List<string> m_arr)
        : base()
    {
        // Each string is inserted as it is, so the caller must supply JSON objects; an empty list
        // gives [].
        string text = "[";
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

        text += "]";
        if (World.UseDebugLog)
        {
            Debug.LogError("PacketByAndUse PacketByAndUse ========== " + text);
        }

        this.m_form.AddParam("items", text);
    }

    internal static List<string> BuildItemStrings(List<Item> m_arr)
    {
        List<string> list = new List<string>();
        Dictionary<string, BuyAndUsePacket.ItemStack> dictionary = new Dictionary<string, BuyAndUsePacket.ItemStack>();
        List<Item> list2 = new List<Item>();
        for (int i = 0; i < m_arr.Count; i++)
        {
            if (Item.IsRing(m_arr[i]))
            {
                if (!dictionary.ContainsKey(m_arr[i].Key))
                {
                    BuyAndUsePacket.ItemStack value = new BuyAndUsePacket.ItemStack
                    {
                        ItemRef = m_arr[i],
                        count = 1,
                    };
                    dictionary.Add(m_arr[i].Key, value);
                }
                else
                {
                    dictionary[m_arr[i].Key].count++;
                }
            }
            else
            {
                list2.Add(m_arr[i]);
            }
        }

        foreach (Item current in list2)
        {
            list.Add(current.ToJsonWithAmount(0));
        }

        foreach (KeyValuePair<string, BuyAndUsePacket.ItemStack> current2 in dictionary)
        {
            list.Add(current2.Value.ItemRef.ToJsonWithAmount(current2.Value.count));
        }

        return list;
    }

    /// <summary>
    /// Counter for one ring key, holding the first Item seen for that key and how many times the
    /// key appeared.
    /// </summary>
    private class ItemStack
    {
        public int count;

        public Item ItemRef;

        public ItemStack()
            : base()
        {
            // Starts at 1 because a stack is created only when the first item for its key is
            // found.
            this.count = 1;
        }
    }
}
