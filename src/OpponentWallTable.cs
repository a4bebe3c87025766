/*
 * Init renames one key in the raw text, registers level, additional_gold_percent, the renamed
 * chance key, money1 (gold) and money2 (shrooms) as entries 0 to 4, and returns InitData's parse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class OpponentWallTable : ServerTbl
{
    public OpponentWallTable()
    {

    }
    internal override Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        // This must precede InitData so that the text carries the registered _percent name.
        data = data.Replace("chance_to_disable_opponent_wall", "chance_to_disable_opponent_wall_percent");
        m_HeaderOrder.Add("level", new LocalizedCurrency(0, 0));
        m_HeaderOrder.Add("additional_gold_percent", new LocalizedCurrency(1, 890));
        m_HeaderOrder.Add("chance_to_disable_opponent_wall_percent", new LocalizedCurrency(2, 897));
        m_HeaderOrder.Add("money1", new LocalizedCurrency(3, 898, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new LocalizedCurrency(4, 893, Ecurrency.shrooms));
        return InitData(data);
    }
}
