/*
 * Applies the building update table to the current character, then calls the callback, if any,
 * with null sender and args.
 */
using System;
using System.Collections.Generic;

class CharacterLoadAction : Action
{
    EventHandler m_Notifer;

    internal CharacterLoadAction(Dictionary<string, object> tbl, EventHandler evnt)
    {
        CharacterInfo character_info = World.Instance.Character;

        character_info.LoadBuildingUpdate(tbl);

        m_Notifer = evnt;

        if (m_Notifer != null)
        {
            m_Notifer(null, null);
        }

    }
}
