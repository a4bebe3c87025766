/*
 * Init renames two keys in the raw text to their _percent forms, registers level, both renamed
 * keys, money1 (gold) and money2 (shrooms) as entries 0 to 4, and returns InitData's parse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class RoadDisableTable : ServerTbl
{
    public RoadDisableTable()
    {

    }
    internal override Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        // Both renames run before InitData so that the text matches the registered names.
        data = data.Replace("chance_to_disable_road", "chance_to_disable_road_percent");
        data = data.Replace("chance_to_avoid_battle", "chance_to_avoid_battle_percent");
        m_HeaderOrder.Add("level", new LocalizedCurrency(0, 0));
        m_HeaderOrder.Add("chance_to_disable_road_percent", new LocalizedCurrency(1, 890));
        m_HeaderOrder.Add("chance_to_avoid_battle_percent", new LocalizedCurrency(2, 899));
        m_HeaderOrder.Add("money1", new LocalizedCurrency(3, 900, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new LocalizedCurrency(4, 893, Ecurrency.shrooms));
        return InitData(data);
    }
}
