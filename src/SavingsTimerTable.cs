/*
 * Init registers six header entries numbered 0 to 5 (level, duration, saves_money1_percent,
 * saves_money1, then money1 tagged gold and money2 tagged shrooms) and returns InitData's parse of
 * the text.
 */
using System.Collections.Generic;
using UnityEngine;

class SavingsTimerTable : ServerTbl
{
    public SavingsTimerTable()
    {

    }
    internal override Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new LocalizedCurrency(0, 0));
        m_HeaderOrder.Add("duration", new LocalizedCurrency(1, 890));
        m_HeaderOrder.Add("saves_money1_percent", new LocalizedCurrency(2, 901));
        m_HeaderOrder.Add("saves_money1", new LocalizedCurrency(3, 901));
        m_HeaderOrder.Add("money1", new LocalizedCurrency(4, 893, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new LocalizedCurrency(5, 0, Ecurrency.shrooms));
        return InitData(data);
    }
}
