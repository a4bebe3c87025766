/*
 * Checks whether the own guild can pay for the next level of a guild building. When it cannot, it
 * shows a dialog naming the building and the level being built.
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

class BuildingRules
{
    public BuildingRules()
    { }


#region Utility
    internal static bool CanAfford(EBuildings building)
    {
        int lvl = World.Instance.Character.GetBuildingLevel(building);

        TableManager.TableData money = TableManager.GetCostData(building);
        // The costs come from the row picked by the building's current level.
        List<string> row = money.Table[lvl];

        int cost1 = 0;
        int cost2 = 0;

        // Any other building keeps both costs at 0, so it passes unless a guild money is negative.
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

        // The dialog names the level being built, one above the current: at level 2 it shows "3".
        tbl.Add("level", (++lvl).ToString());
        tbl.Add("building", World.GetGuildBuildingName(building));

        // Money1 is checked first, so a guild short of both moneys sees only dialog 227.
        if (cost1 > World.OwnGuild.Money1)
        {
            Dlg.ShowDialogWindowNGUI(227, tbl, null);
            return false;
        }

        if (cost2 > World.OwnGuild.Money2)
        {
            Dlg.ShowDialogWindowNGUI(228, tbl, null);
            return false;
        }

        return true;
    }
#endregion
}
