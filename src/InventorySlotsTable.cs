/*
 * Init registers level, item_slots, potion_slots, money1 and money2 as header entries 0 to 4,
 * money1 tagged gold and money2 shrooms, then returns InitData's parse of the text.
 */
using System.Collections.Generic;
using UnityEngine;

class InventorySlotsTable : ServerTbl
{
    public InventorySlotsTable()
    {

    }
    internal override Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new LocalizedCurrency(0, 0));
        m_HeaderOrder.Add("item_slots", new LocalizedCurrency(1, 890));
        m_HeaderOrder.Add("potion_slots", new LocalizedCurrency(2, 894));
        m_HeaderOrder.Add("money1", new LocalizedCurrency(3, 895, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new LocalizedCurrency(4, 893, Ecurrency.shrooms));
        return InitData(data);
    }
}
