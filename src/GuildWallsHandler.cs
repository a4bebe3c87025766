/*
 * Guild wall upgrade screen. FleshData shows the current wall level and a value from its cost row.
 * It then rebuilds the upgrade table from a hidden template row, one row per cost-table entry,
 * with the current level marked. A non-null upgrade response runs FleshData again so the table
 * reflects the new level.
 */
using System;
using UnityEngine;

public class GuildWallsHandler : BaseScreenHandler
{
    public Transform updateLineBlank;
    public UITableChat upgradeTable;
    public UILabel labelInfo;
    public UILabel labelTreasury;

    private void Awake()
    {
        updateLineBlank.gameObject.SetActiveRecursively(false);
        FightRecord.SetTreasuryContent(labelTreasury);
    }

    protected override void Start()
    {
        base.Start();
        World.ToggleTransition(false);
        updateLineBlank.gameObject.SetActiveRecursively(false);
        FleshData();
    }

    private void FleshData()
    {
        FightRecord.SetTreasuryContent(labelTreasury);

        int curLevel = World.Instance.Character.GetBuildingLevel(EBuildings.guild_wall);
        TableManager.TableData table = TableManager.GetCostData(EBuildings.guild_wall);
        // Null when the table or the current level's row is missing, which leaves the count in the
        // info text empty.
        string[] curItem = (table != null && table.HTMLTable != null && table.HTMLTable.ContainsKey(curLevel)) ? table.HTMLTable[curLevel].ToArray() : null;

        labelInfo.text = Locale.GetText(1743).Replace("&level", curLevel.ToString()).Replace("&count", curItem != null ? curItem[1] : string.Empty);

        // Удаляем старый список
        UpTableItemHandler[] arr = upgradeTable.GetComponentsInChildren<UpTableItemHandler>();
        for (int i = 0; i < arr.Length; i++)
        {
            // The template row is kept so it can still be cloned below.
            if (arr[i].transform != updateLineBlank)
            {
                // DestroyImmediate removes old rows at once, so they are gone before new rows are
                // added and the table repositions.
                DestroyImmediate(arr[i].gameObject);
            }
        }

        // Заполняем новый список
        if (table != null && table.HTMLTable != null && table.HTMLTable.Count > 0 && table.HTMLTable.Count > 0)
        {
            int count = table.HTMLTable.Count;
            // Rows are read by keys 0 to Count - 1, so the table must hold consecutive level keys
            // starting at 0.
            for (int i = 0; i < count; i++)
            {
                Transform preFire = (Transform)Instantiate(updateLineBlank);
                if (preFire != null)
                {
                    preFire.name = "Item_" + i.ToString().PadLeft(2, '0');
                    preFire.parent = upgradeTable.transform;
                    preFire.localScale = updateLineBlank.localScale;
                    preFire.localPosition = Vector3.zero;
                    preFire.gameObject.SetActiveRecursively(true);

                    // The drag component and a non-trigger collider let the row take drags that
                    // scroll its panel.
                    preFire.gameObject.AddComponent<UIDragPanelContents>();
                    BoxCollider collider = NGUITools.AddWidgetCollider(preFire.gameObject);
                    collider.isTrigger = false;

                    UpTableItemHandler ai = preFire.GetComponent<UpTableItemHandler>();
                    string[] item = table.HTMLTable[i].ToArray();

                    string spriteName = "c_whi";
                    // The row whose index equals the current wall level gets "c_gre" instead of
                    // "c_whi".
                    if (curLevel == i)
                    {
                        spriteName = "c_gre";
                    }
                    ai.Init(item, spriteName);
                }
            }
        }
        upgradeTable.repositionNow = true;
    }

    private void OnUpgradeClick()
    {
        // The upgrade request is sent only when the guild can afford the wall upgrade.
        if (BuildingRules.CanAfford(EBuildings.guild_wall))
        {
            Packet packet = new GuildUpgradeRequest(EBuildings.guild_wall);
            ServerHandler.QueuePacketWithCallback(packet, OnResultComplite);
        }
    }

    private void OnResultComplite(System.Object sender, System.EventArgs e)
    {
        // Only a null response skips the rebuild.
        if (sender != null )
        {
            FleshData();
        }
    }
}
