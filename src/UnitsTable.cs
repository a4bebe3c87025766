/*
 * Init registers level, units, money1 and money2 as header entries 0 to 3, money1 tagged gold and
 * money2 shrooms, then returns InitData's parse of the text.
 */
using System.Collections.Generic;
using UnityEngine;

class UnitsTable : ServerTbl
{
    public UnitsTable()
    {

    }
    internal override Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new LocalizedCurrency(0, 0));
        m_HeaderOrder.Add("units", new LocalizedCurrency(1, 890));
        m_HeaderOrder.Add("money1", new LocalizedCurrency(2, 893, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new LocalizedCurrency(3, 0, Ecurrency.shrooms));
        return InitData(data);
    }
}
