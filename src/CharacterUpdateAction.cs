/*
 * Loads building levels from the table into the current character, then calls FirstLoaded,
 * SecondLoaded and the passed callback in that order, each with null arguments and each skipped
 * when null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


class CharacterUpdateAction : Action
{
    EventHandler m_evnt;

    internal static EventHandler FirstLoaded;
    internal static EventHandler SecondLoaded;

    internal CharacterUpdateAction(Dictionary<string, object> tbl, EventHandler evnt)
    {
        CharacterInfo perece = World.Instance.Character;
        perece.LoadBuildingLevels(tbl);

        if (FirstLoaded != null) FirstLoaded(null, null);
        if (SecondLoaded != null) SecondLoaded(null, null);

        m_evnt = evnt;

        if (m_evnt != null)
        {
            m_evnt(null, null);
        }
    }
}
