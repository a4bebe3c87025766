/*
 * Init registers eight header entries numbered 0 to 7 (level, duration, four savings values, then
 * money1 tagged gold and money2 tagged shrooms) and returns InitData's parse of the text.
 */
using System.Collections.Generic;
using UnityEngine;

class SavingsBonusTable : ServerTbl
{
    public SavingsBonusTable()
    {

    }
    internal override Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new LocalizedCurrency(0, 0));
        m_HeaderOrder.Add("duration", new LocalizedCurrency(1, 890));
        m_HeaderOrder.Add("saves_money2_percent", new LocalizedCurrency(2, 901));
        m_HeaderOrder.Add("saves_money2", new LocalizedCurrency(3, 901));
        // The money4 pair is listed amount first, the reverse of the money2 pair above.
        m_HeaderOrder.Add("saves_money4", new LocalizedCurrency(4, 901));
        m_HeaderOrder.Add("saves_money4_percent", new LocalizedCurrency(5, 901));
        m_HeaderOrder.Add("money1", new LocalizedCurrency(6, 893, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new LocalizedCurrency(7, 0, Ecurrency.shrooms));
        return InitData(data);
    }
}
