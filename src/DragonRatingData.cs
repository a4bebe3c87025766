using System;
using System.Collections;
using System.Collections.Generic;
using GUIJalrizo;

class DragonRatingData
{
    internal Dictionary<int, BossDamageEntry> MembersById;
    internal List<BossDamageEntry> Members;
    internal bool isReady;

    static EventHandler m_OnUpdateCraftMenu;
    static EventHandler m_OnUpdateListStats;

    public bool IsEmpty()
    {
        return MembersById.Count == 0;
    }

    internal DragonRatingData()
    {
        MembersById = new Dictionary<int, BossDamageEntry>();
        Members = new List<BossDamageEntry>();
        isReady = true;
    }

    static DragonRatingData()
    {
    }

    /// <summary>
    /// Told when the player's own row arrives while his bag has no free slot.
    /// </summary>
    internal static void AddRatingChanged(EventHandler value)
    {
        m_OnUpdateCraftMenu += value;
    }

    internal static void RemoveRatingChanged(EventHandler value)
    {
        m_OnUpdateCraftMenu -= value;
    }

    /// <summary>
    /// Told each time the rating rows have been read.
    /// </summary>
    internal static void AddRatingLoaded(EventHandler value)
    {
        m_OnUpdateListStats += value;
    }

    internal static void RemoveRatingLoaded(EventHandler value)
    {
        m_OnUpdateListStats -= value;
    }

    /// <summary>
    /// A null or non-ArrayList sender leaves the previous data untouched. Each entry must be a
    /// Dictionary&lt;string, object&gt;. A repeated UserId makes Dictionary.Add throw, leaving both
    /// collections partly filled.
    /// </summary>
    internal void Init(object sender)
    {
        if (sender == null || !(sender is ArrayList))
            return;
        
        MembersById.Clear();
        
        ArrayList arr = (ArrayList)sender;

        Members.Clear();

        for (int i = 0; i < arr.Count; i++)
        {
            BossDamageEntry data = new BossDamageEntry((Dictionary<string, object>)arr[i]);

            Members.Add(data);
            MembersById.Add(data.UserId, data);

            // The craft menu handler fires only for the current user's entry, and only when the
            // bag has no free slot left.
            if (m_OnUpdateCraftMenu != null && data.UserId.ToString() == World.GetCharacter().m_UserID)
            {
                int freeSlots = World.GetCharacter().GetInventory().CountFreeSlots(HeroBagFiltr.bag);
                if (freeSlots == 0)
                    m_OnUpdateCraftMenu(null, null);
            }
        }

        if (m_OnUpdateListStats != null)
        {
            m_OnUpdateListStats(null, null);
        }
    }

}
