/*
 * Builds a scrolling list of timer rows under tableTimers by cloning the TimeTimer template. Start
 * broadcasts HideHudTooltip with itself as sender, so other receivers close while this one stays
 * open, then fills the list. RefreshTimers removes old rows, adds one row per active cooldown
 * timer that has an icon and one boost row per current effect item, then resets the panel and
 * requests a reposition. Each row gets a back-reference to this handler so it can later call
 * RemoveTimer.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimersHandler : MonoBehaviour
{
    public Transform TimeTimer;
    public UITable tableTimers;
    // Use this for initialization
    void Start()
    {
        World.UiRoot.BroadcastMessage("HideHudTooltip", this);
        RefreshTimers();
    }

    internal void RefreshTimers()
    {
        int count = 0;
        TimerHandler[] th = gameObject.transform.GetComponentsInChildren<TimerHandler>();
        for (int q = 0; q < th.Length; q++)
        {
            // Rows of the timetime and count types stay; every other row is destroyed and rebuilt
            // below.
            if (th[q].timerType != ETimer.timetime && th[q].timerType != ETimer.count)
            {
                Destroy(th[q].gameObject);
            }
        }

        List<ETimer> cooldownTimer = World.Instance.TimerServiceInstance.GetActiveTimers();
        foreach (ETimer tt in cooldownTimer)
        {
            string icon = "clock";
            switch (tt)
            {
                case ETimer.fight_timer:
                    icon = "notif_arena";
                    break;
                case ETimer.quest_timer:
                    icon = "notif_quest";
                    break;
                case ETimer.guard_timer:
                    icon = "notif_guard";
                    break;
                case ETimer.shrooms_cave_timer:
                    icon = "notif_mining";
                    break;
                case ETimer.dragon_timer:
                    icon = "dragon_ico";
                    break;
                default:
                    // Timers without an icon here get no row.
                    continue;
            }

            GameObject clone = Instantiate(TimeTimer.gameObject) as GameObject;
            TimerHandler th2 = clone.GetComponent<TimerHandler>();
            th2.timersHandler = this;
            th2.timerType = tt;
            th2.icon.spriteName = icon;
            // Scale and local position are set after reparenting so every clone matches the
            // template's place inside the table.
            clone.transform.parent = tableTimers.transform;
            clone.transform.localScale = Vector3.one;
            clone.transform.localPosition = TimeTimer.localPosition;
            count++;
        }
        // Ingredient and essence boost lists, plus the applied discount when present, are appended to
        // one list and shown in that order.
        List<Item> Effects = World.GetCharacter().GetInventory().GetItemsWithStats();
        Effects.AddRange(World.GetCharacter().GetInventory().GetIngridientBoostEssens());
        Item PBoost = World.GetCharacter().GetInventory().AppliedDiscount;
        if (PBoost != null)
        {
            Effects.Add(PBoost);
        }
        List<Item> Ingr = World.GetCharacter().GetInventory().GetIngridientBoostItems();
        Effects.AddRange(Ingr.ToArray());

        foreach (Item it in Effects)
        {
            // skip ingredient and essence effects that have already ended
            if (it.PlaceHolder == EPlaceHolder.ingredient || it.PlaceHolder == EPlaceHolder.essence)
            {
                // Seconds left until BlockEndTime; with BlockEndTime 1000 and server time 1200
                // this is -200, so the item is skipped.
                int startTimeID = it.BlockEndTime - (int)World.GetServerTime();
                if (startTimeID <= 0)
                {
                    continue;
                }
            }

            GameObject clone2 = Instantiate(TimeTimer.gameObject) as GameObject;
            TimerHandler th2 = clone2.GetComponent<TimerHandler>();
            th2.timerType = ETimer.boost;
            clone2.transform.parent = tableTimers.transform;
            clone2.transform.localScale = Vector3.one;
            clone2.transform.localPosition = TimeTimer.localPosition;
            th2.timersHandler = this;
            if (it.PlaceHolder == EPlaceHolder.ingredient || it.PlaceHolder == EPlaceHolder.essence)
            {
                th2.icon.spriteName = World.GetIngredientByKey(it.TextureName);
                // A future UnblockTime takes priority: with UnblockTime 1500 and server time 1200
                // the row counts to 1500; otherwise it counts to BlockEndTime.
                if (it.UnblockTime != 0 && (int)World.GetServerTime() < it.UnblockTime)
                {
                    th2.leftTime = it.UnblockTime;
                }
                else
                {
                    th2.leftTime = it.BlockEndTime;
                }
            }
            else
            {
                // Other items use the texture name with an "i_" prefix and count down to
                // ActiveTill.
                th2.icon.spriteName = "i_" + it.TextureName;
                th2.leftTime = it.ActiveTill;
            }
            // Init runs only after the icon and end time are set.
            th2.Init();
            count++;
        }

        UIDraggablePanel panel = tableTimers.transform.parent.GetComponent<UIDraggablePanel>();
        Vector3 pos = panel.transform.localPosition;
        // The panel position and clip range are reset to fixed values on every refresh.
        pos.y = 210;
        panel.transform.localPosition = pos;
        Vector4 pos2 = panel.transform.GetComponent<UIPanel>().clipRange;
        pos2.y = -220;
        panel.transform.GetComponent<UIPanel>().clipRange = pos2;
        tableTimers.repositionNow = true;
    }

    public void RemoveTimer(TimerHandler th)
    {
        if(th != null)
        DestroyImmediate(th.gameObject);
        // A reposition is requested even when th is null.
        tableTimers.repositionNow = true;
    }


    // Update is called once per frame
    void Update()
    {
        // Forces the table to re-layout every frame, so rows added or removed are placed at once.
        tableTimers.repositionNow = true;
    }

    void HideHudTooltip(object obj)
    {
        // Ignores its own broadcast; any other receiving TimersHandler deactivates, so only one
        // timers list stays open.
        if (obj is TimersHandler && (TimersHandler)obj == this)
            return;
        gameObject.SetActiveRecursively(false);
    }
}
