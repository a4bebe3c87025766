/*
 * Asks to upgrade one guild building at "guild/upgrade/"; the reply's model name is "guild".
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

class GuildUpgradeRequest : Packet
{
    internal GuildUpgradeRequest(EBuildings building)
    { 
        // The building is sent as the member's name, not its number.
        m_form.AddParam("building", building.ToString());
        
    }

    internal override string GetAddUrl()
    {
        return "guild/upgrade/";
    }

    internal override string GetModelName()
    {
        return "guild";
    }
};


/* код для тасок */
