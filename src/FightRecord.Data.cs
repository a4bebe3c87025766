/*
 * Holds one guild's data as read from a server table: name, members, war points, building levels
 * and treasury. Create fills a record key by key. For the self side it also writes the wall,
 * barrack and headquarters levels through to the current character's building levels. The owner
 * flag is set when the creator id matches the current user. SetTreasuryContent reads only
 * World.OwnGuild.
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

partial class FightRecord
{
    internal int CreatorId;
    internal string Name = string.Empty;
    internal string Description = string.Empty;

    internal int Id;

    internal int MembersCount;
    internal int MembersMaxCount;

    internal string Flag = string.Empty;

    internal bool ActiveWar;
    internal int WarPointsPerOur;
    internal int WarPoints;
    internal int Rank;
    internal int Score;
    internal int Level;
    internal bool is_summon;

    bool m_Owner;
    int m_Barrack_lvl;
    int m_Hq_lvl;
    int m_Wall_lvl;
    int m_Money1;
    int m_Money2;

    internal List<OnlinePlayerInfo> Members = new List<OnlinePlayerInfo>();

    /// <summary>
    /// Create sets this before any setter runs; the Wall_lvl setter and the level setters check it
    /// to decide whether to update the character.
    /// </summary>
    TargetKind m_side;
    EventHandler m_OnUpdate;
    EventHandler m_OnChange;

    public int Wall_lvl
    {
        get
        {
            return m_Wall_lvl;
        }
        set
        {
            m_Wall_lvl = value;
            if (m_side == TargetKind.self)
            {
                World.GetCharacter().SetBuildingLevel(EBuildings.guild_wall.ToString(), value);
            }
        }
    }

    public int Money1
    {
        get
        {
            return m_Money1;
        }
        set
        {
            m_Money1 = value;
        }
    }

    public int Money2
    {
        get
        {
            return m_Money2;
        }
        set
        {
            m_Money2 = value;
        }
    }


    /// <summary>
    /// For the self side the existing World.OwnGuild record is reused when present, so any
    /// key missing from tbl keeps its previous value. Other sides start from a fresh record with
    /// defaults.
    /// </summary>
    internal static FightRecord Create(Dictionary<string, object> tbl, TargetKind side)
    {  
        // Reusing World.OwnGuild updates the self record in place, so everything holding that
        // record sees the new values.
        FightRecord data = side == TargetKind.self && World.OwnGuild != null ? World.OwnGuild : new FightRecord();
        // Must be assigned before the level setters below, which read m_side.
        data.m_side = side;

        if (tbl.ContainsKey("name"))
            data.Name = tbl["name"].ToString();

        if (tbl.ContainsKey("description"))
            data.Description = tbl["description"].ToString();

        // The direct casts assume the table stores these values as boxed int and bool; a value of
        // another type throws InvalidCastException.
        if (tbl.ContainsKey("id"))
            data.Id = (int)tbl["id"];

        if (tbl.ContainsKey("creator_id"))
            data.CreatorId = (int)tbl["creator_id"];

        if (tbl.ContainsKey("members_count"))
            data.MembersCount = (int)tbl["members_count"];

        if (tbl.ContainsKey("members_max_count"))
            data.MembersMaxCount = (int)tbl["members_max_count"];

        if (tbl.ContainsKey("flag"))
        {
            data.Flag = tbl["flag"].ToString();

            if (side == TargetKind.self)
            {
                // A server flag for the own guild clears FlagEditorController's pending design.
                FlagEditorController.m_SavedFlagDesignId = string.Empty;
            }
        }

        if (tbl.ContainsKey("active_war"))        
            data.ActiveWar = (bool)tbl["active_war"];      

        if (tbl.ContainsKey("war_points_per_our"))        
            data.WarPointsPerOur = (int)tbl["war_points_per_our"];
        
        if (tbl.ContainsKey("war_points"))
            data.WarPoints = (int)tbl["war_points"];

        if (tbl.ContainsKey("is_summon"))
            data.is_summon = (bool)tbl["is_summon"];

		if (tbl.ContainsKey("barrack_lvl"))
            data.SetBarrackLevel((int)tbl["barrack_lvl"]);
        
        if (tbl.ContainsKey("hq_lvl"))
            data.SetHqLevel((int)tbl["hq_lvl"]);
        
        // Goes through the Wall_lvl setter so that the self side's character wall level is updated
        // too, unlike Money1 and Money2, which only store the value.
        if (tbl.ContainsKey("wall_lvl"))
            data.Wall_lvl = (int)tbl["wall_lvl"];
        
        if (tbl.ContainsKey("money1"))
            data.Money1 = (int)tbl["money1"];
        
        if (tbl.ContainsKey("money2"))
            data.Money2 = (int)tbl["money2"];
        

        // Create never resets m_Owner to false, so only a match with the current user's id sets
        // it.
        if (data.CreatorId == World.GetCharacter().m_UserID_int)
        {
            data.m_Owner = true;
        }

        return data;
    }

    private void EnoughMoneyToUpgrade(EBuildings building, EventHandler evnt)
    {
    }

    /// <summary>
    /// Example: with 120 gold and 5 shrooms, the label reads text 1857, the gold color, 120[-]
    /// [i:i_gold] , the shrooms color, then 5[-] [i:i_shroo].
    /// </summary>
    public static void SetTreasuryContent(UILabel lbl)
    {
        if (World.OwnGuild != null)
        {            
            // Gold and shrooms amounts are each wrapped in a color tag closed by "[-]". The label
            // is left untouched when World.OwnGuild is null.
            lbl.text = Locale.GetText(1857) + " " + ColorManager.GetColorNGUI(EColor.gold) + " " + World.OwnGuild.m_Money1.ToString() + "[-] [i:i_gold] , " + ColorManager.GetColorNGUI(EColor.shrooms) + " " + World.OwnGuild.m_Money2.ToString() + "[-] [i:i_shroo]";
        }
    }
}
