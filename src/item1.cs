using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

/// <summary>
/// Request for "shop/use/". Every constructor sends the item ids in the "ids" form field.
/// </summary>
class UseItemsPacket : Packet
{

    bool m_IsOwner;

    /// <summary>
    /// Sends one id unchanged, plus a "confirm" field whose value is the literal text "true" or
    /// "false".
    /// </summary>
    internal UseItemsPacket(string id, bool confirm)
    {
        m_form.AddParam("ids", id);
        m_form.AddParam("confirm", confirm ? "true" : "false");
    }



    internal UseItemsPacket(List<Item> items)
    {
        String s = string.Empty;
        for (int i = 0; i < items.Count; i++)
        {
            s += items[i].Uid;

            // A comma goes only between entries, so uids 5, 9 and 12 give "5,9,12". An empty list
            // sends an empty string.
            if (i < items.Count - 1)
                s += ",";         
        }

        // The joined ids are logged only when World.UseDebugLog is set.
        if (World.UseDebugLog)
        {

            Debug.LogError(" use query======== " + s);
        }

        m_form.AddParam("ids", s);
    }

    /// <summary>
    /// Same joining as the list constructor, but it also stores the owner flag that IsOwner
    /// returns. The other constructors leave that flag false.
    /// </summary>
    internal UseItemsPacket(List<Item> items, bool _owner)
    {
        m_IsOwner = _owner;
        String s = string.Empty;
        for (int i = 0; i < items.Count; i++)
        {
            s += items[i].Uid;

            if (i < items.Count - 1)
                s += ",";         
        }

        if (World.UseDebugLog)
        {

            Debug.LogError(" use query======== " + s);
        }

        m_form.AddParam("ids", s);
    }

    internal UseItemsPacket(List<string> items)
    {
        String s = string.Empty;
        for (int i = 0; i < items.Count; i++)
        {
            s += items[i];

            if (i < items.Count - 1)
                s += ",";
        }

        if (World.UseDebugLog)
        {
            Debug.LogError("1 use query======== " + s);
        }

        m_form.AddParam("ids", s);
    }

    internal override bool IsOwner()
    {
        return m_IsOwner;
    }

    internal override string GetAddUrl()
    {
        return "shop/use/";
    }

    internal override string GetModelName()
    {
        // The model name is two names joined by ';'.
        return "current_user;user";
    }
};

/* код для улучшения зданий */
class GuildUpgradeRequest : Packet
{
    internal GuildUpgradeRequest(EBuildings building)
    { 
        // The enum member name is the value sent to the server, so renaming an EBuildings member
        // changes the request.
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
class TasksScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.tasks;
        }
    }

    
    /// <summary>
    /// Returns -1 whatever step is passed in.
    /// </summary>
    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        // The HUD is switched to back mode before the tasks dialog is created.
        World.SendHudState(HudMode.back);
        m_ScreenGameObject = World.CreateDialog("GUIInterface/GUITasks", ScreenOptions.GetPanelUIRoot(), false);

    }
}

class GuildListRequestPacket : Packet {

    public GuildListRequestPacket()
    : base()
    {           
    }

    internal override string GetAddUrl()
    {
        return "guild/list/";
    }

    internal override string GetModelName()
    {
        return "guild_list";
    }

}

class BuildingRules
{
    public BuildingRules()
    { }


#region Utility
    /// <summary>
    /// Reads the cost row at the building's current level. A level outside the table, or a cell
    /// that is not an integer, throws instead of returning false.
    /// </summary>
    internal static bool CanAfford(EBuildings building)
    {
        int lvl = World.Instance.Character.GetBuildingLevel(building);

        TableManager.TableData money = TableManager.GetCostData(building);
        List<string> row = money.Table[lvl];

        int cost1 = 0;
        int cost2 = 0;

        // Column layout differs per building: hq uses columns 3 and 4, barrack and wall use 2 and
        // 3. Any other building keeps both costs at 0 and always passes.
        switch (building)
        {
            case EBuildings.guild_barrack:
                cost1 = int.Parse(row[2]);
                cost2 = int.Parse(row[3]);
                break;
            case EBuildings.guild_hq:
                cost1 = int.Parse(row[3]);
                cost2 = int.Parse(row[4]);
                break;
            case EBuildings.guild_wall:
                cost1 = int.Parse(row[2]);
                cost2 = int.Parse(row[3]);
                break;
        }


        Dictionary<string, string> tbl = new Dictionary<string, string>();

        // The increment runs after the row lookup, so the cost read is unaffected. At level 2 the
        // level-2 row is checked and the dialog shows level 3.
        tbl.Add("level", (++lvl).ToString());
        tbl.Add("building", World.GetGuildBuildingName(building));

        // Money1 is checked first, so when both currencies are short only dialog 227 appears.
        if (cost1 > World.UiLayerController.Money1)
        {
            Dlg.ShowDialogWindowNGUI(227, tbl, null);
            return false;
        }

        if (cost2 > World.UiLayerController.Money2)
        {
            Dlg.ShowDialogWindowNGUI(228, tbl, null);
            return false;
        }

        return true;
    }
#endregion
}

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

    TargetKind m_side;
    EventHandler m_OnUpdate;
    EventHandler m_OnChange;

    public int Wall_lvl
    {
        get
        {
            return m_Wall_lvl;
        }
        // On the self side, every write is also pushed into the current user's building levels.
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
    /// For the self side the existing World.UiLayerController record is reused when present, so any
    /// key missing from tbl keeps its previous value. Other sides start from a fresh record with
    /// defaults.
    /// </summary>
    internal static FightRecord Create(Dictionary<string, object> tbl, TargetKind side)
    {  
        FightRecord data = side == TargetKind.self && World.UiLayerController != null ? World.UiLayerController : new FightRecord();
        data.m_side = side;

        if (tbl.ContainsKey("name"))
            data.Name = tbl["name"].ToString();

        if (tbl.ContainsKey("description"))
            data.Description = tbl["description"].ToString();

        // The direct (int) and (bool) unboxing casts throw if the table holds any other boxed
        // type.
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

            // A flag arriving for the own guild clears the saved flag design id.
            if (side == TargetKind.self)
            {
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
        
        if (tbl.ContainsKey("wall_lvl"))
            data.Wall_lvl = (int)tbl["wall_lvl"];
        
        if (tbl.ContainsKey("money1"))
            data.Money1 = (int)tbl["money1"];
        
        if (tbl.ContainsKey("money2"))
            data.Money2 = (int)tbl["money2"];
        

        // m_Owner is only ever set to true here, when the creator id equals the current user's id.
        if (data.CreatorId == World.GetCharacter().m_UserID_int)
        {
            data.m_Owner = true;
        }

        return data;
    }

    private void EnoughMoneyToUpgrade(EBuildings building, EventHandler evnt)
    {
    }

    public static void SetTreasuryContent(UILabel lbl)
    {
        if (World.UiLayerController != null)
        {            
            // Gold and shrooms amounts are each wrapped in a color tag closed by "[-]". The label
            // is left untouched when World.UiLayerController is null.
            lbl.text = Locale.GetText(1857) + " " + ColorManager.GetColorNGUI(EColor.gold) + " " + World.UiLayerController.m_Money1.ToString() + "[-] [i:i_gold] , " + ColorManager.GetColorNGUI(EColor.shrooms) + " " + World.UiLayerController.m_Money2.ToString() + "[-] [i:i_shroo]";
        }
    }
}


partial class WaitForWinLoseAction : TBaseAction
{
    bool m_SubscribedToep;
    Texture2D m_Texture;
    ElementBase m_Element;
    bool m_Waiting;


    public WaitForWinLoseAction()
    { 
    }


    /// <summary>
    /// With WaitScreen set, the step waits for quest updates; otherwise it updates the battle state
    /// once and finishes starting immediately.
    /// </summary>
    protected override void Init(ElementTutorial et)
    {
        m_et = et;

        if (m_et.WaitEvent != string.Empty)
        {
            CallbackArgs evndata = new CallbackArgs();
            evndata.ClickSender = null;
            evndata.ClickArgs = null;


            CallbackWrap cb1 = World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
            cb1.Handler = new ElementBase.ClickEventDelegate(OnStopStepTutorEx);
            cb1.CallbackState = evndata;
        }

        if (et.WaitScreen)
            World.AddQuestUpdatedListener(UpdateBattleState);
        else
        {
            UpdateBattleState();
            StartDone();
        }
    }


    void OnStopStepTutorEx(object sender, EventData e)
    {
        // Reset first, so any text other than "win" or "loose" leaves no pending step. "win"
        // selects 50 and "loose" selects 51, matched exactly.
        TutorialHandler.pendingStep = -1;
        m_Stop = true;

        if (e != null)
        {
            if (e.elementText == "win") TutorialHandler.pendingStep = 50;
            if (e.elementText == "loose") TutorialHandler.pendingStep = 51;
        }
    }

    protected override void Stop()
    {
        Notify(null, null);
        World.RemoveQuestUpdatedListener(UpdateBattleState);
    }

    internal override void ResetLocks()
    {
        m_Stop = true;
    }

    /// <summary>
    /// With WaitScreen set the step starts once its screen is current.
    /// </summary>
    void UpdateBattleState(object sender, EventArgs e)
    {
        if (World.GetCurrentScreen() != m_et.m_ScreenID)
            return;
        World.RemoveQuestUpdatedListener(UpdateBattleState);
        UpdateBattleState();
        StartDone();
    }

    /// <summary>
    /// Takes over the battle's win/lose event of the current screen, which may have been built
    /// after Init.
    /// </summary>
    void UpdateBattleState()
    {
        if (m_et.WaitEvent == string.Empty || m_SubscribedToep)
            return;
        CallbackWrap cb = World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
        if (cb != null)
        {
            cb.Handler = new ElementBase.ClickEventDelegate(OnStopStepTutorEx);
            m_SubscribedToep = true;
        }
    }
}
