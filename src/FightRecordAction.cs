using System;
using System.Collections.Generic;

class FightRecordAction : Action
{
    internal FightRecordAction(Dictionary<string, object> tbl, EventHandler ev)
    {
        FightRecord record = null;

        // If either key is missing, record stays null and the callback receives null.
        if (tbl.ContainsKey("id") && tbl.ContainsKey("creator_id"))
        {
            // A guild id match on either field makes this the player's own record, and only then
            // does it become World.OwnGuild.
            if ((int)tbl["id"] == World.GetCharacter().GetGuildId() || (int)tbl["creator_id"] == World.GetCharacter().GetGuildId())
            {
                record = FightRecord.Create(tbl, TargetKind.self);
				World.OwnGuild = record;
            }
            else
            {
                record = FightRecord.Create(tbl, TargetKind.opponent);
            }
        }

        if (ev != null)
        {
            ev(record, null);
        }
    }
}
