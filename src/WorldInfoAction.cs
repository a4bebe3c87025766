/*
 * Loads the building list into the character of the World component on the object named world,
 * then calls the callback with null arguments.
 */
using System;
using System.Collections;
using UnityEngine;

class WorldInfoAction : Action
{
    internal WorldInfoAction(ArrayList tbl, EventHandler m_evnt)
    {
        CharacterInfo perece = GameObject.Find("world").GetComponent<World>().Character;
        perece.LoadBuildingsFromList(tbl);

        if (m_evnt != null)
        {
            m_evnt(null, null);
        }
    }
}
