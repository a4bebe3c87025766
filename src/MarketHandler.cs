/*
 * Runs a two-tab market screen: tab 0 is the sell panel, which shows the hero's ingredient and
 * essence bag items, and tab 1 is the buy panel. Init stores a saved location before Start. Start
 * subscribes to MarketBuyHandler.m_UpdateEvnts, opens the saved tab (default 0), fills the hero
 * slots and marks each slot as free, used or locked. SetWindow switches panels and clears the
 * selected slot. The static flags IsActive and m_NeedUpdateItems share state with other
 * components, and the tab panels are reached by SendMessage.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketHandler : MonoBehaviour
{
    /// <summary>
    /// Sell panel at index 0 and buy panel at index 1; NGUITools.SetActiveTransform activates the
    /// one at the given index.
    /// </summary>
    [SerializeField]
    Transform[] MarketTabs = null;
    [SerializeField]
    private UITabButton[] m_Tabs = null;
    PositionedLocation state;
    int currTab;
    public InventoryHandler MarketInv;
    public InventoryHandler HeroInv;
    public RootInventoryHandler RootHeroInventory;
    /// <summary>
    /// True from Awake until OnDestroy, so other code can check whether a market screen exists.
    /// </summary>
    public static bool IsActive;

    /// <summary>
    /// Must run before Start, because Start reads state to pick the first tab.
    /// </summary>
    internal void Init(PositionedLocation _state)
    {
        state = _state;
    }
    /// <summary>
    /// Raised by MarketBuyHandler.m_UpdateEvnts, so a purchase made on the buy tab rebuilds the
    /// hero bag slots.
    /// </summary>
    void MarketUpdateItems(object sender, System.EventArgs e)
    {
        InitHeroItems();
        SetInvSlots(HeroInv.transform, ItemHolders.bag, HeroBagFiltr.bag);
    }

    /// <summary>
    /// Set from outside to ask for a hero-slot refresh; it is used and cleared only when the sell
    /// tab (0) is next opened by SetWindow.
    /// </summary>
    public static bool m_NeedUpdateItems = false;

    /// <summary>
    /// id indexes m_Tabs and MarketTabs, so it must be 0 or 1; any other value only records currTab
    /// and clears the selection.
    /// </summary>
    public void SetWindow(int id)
    {
        if(m_Tabs != null)
        {
            m_Tabs[id].isSelected = true;
        }

        currTab = id;

        if (SlotHandler.selectedSlot != null)
        {
            SlotHandler.selectedSlot.ClearSelected();
        }

        switch (id)
        {
            case 0:
                OnSellActivate();
                // Refresh only when flagged, so switching tabs normally keeps the current slots.
                if (m_NeedUpdateItems)
                {
                    m_NeedUpdateItems = false;
                    InitHeroItems();
                    SetInvSlots(HeroInv.transform, ItemHolders.bag, HeroBagFiltr.bag);
                }
                SelectFirst();

                break;
            case 1:
                OnBuyActivate();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The saved location holds only the open tab, so passing it back through Init reopens the same
    /// tab.
    /// </summary>
    internal PositionedLocation GetState()
    {
        return new PositionedLocation(currTab, RecipeKind.ingridients);
    }

    void OnSellActivate()
    {
        NGUITools.SetActiveTransform(MarketTabs, 0);
    }
    void OnBuyActivate()
    {
        NGUITools.SetActiveTransform(MarketTabs, 1);
        // The buy panel picks its own first entry, as SelectFirst does here for the sell panel.
        MarketTabs[1].gameObject.SendMessage("SelectFirst");
    }

    private void Awake()
    {
        IsActive = true;
    }

    void OnDestroy()
    {
        IsActive = false;
        // The event is static and outlives this object, so the handler must be removed here or it
        // would keep firing on a destroyed screen.
        MarketBuyHandler.m_UpdateEvnts -= MarketUpdateItems;
    }

    void SelectFirst()
    {
        MarketTabs[0].SendMessage("ShowStart");
    }
    void Start()
    {
        MarketBuyHandler.m_UpdateEvnts += MarketUpdateItems;
        // Falls back to the sell tab when no saved location was given.
        int tabID = 0;
        if (state != null)
        {
            tabID = state.position;
        }
        SetWindow(tabID);
        World.ToggleTransition(false);
        NGUITools.SetActiveTransform(MarketTabs, tabID);

        InitHeroItems();
        SetInvSlots(HeroInv.transform, ItemHolders.bag, HeroBagFiltr.bag);
        SelectFirst();
    }
    /// <summary>
    /// Gathers bag items placed as ingredient or essence, skips null entries, and wraps each one in
    /// a ValueItem that keeps its primary and secondary holders.
    /// </summary>
    private void InitHeroItems()
    {
        // init hero items
        List<Item> craftItems = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.bag, new List<EPlaceHolder> { EPlaceHolder.ingredient, EPlaceHolder.essence });

        List<ValueItem> hero = new List<ValueItem>();
        for (int i = 0; i < craftItems.Count; i++)
        {
            if (craftItems[i] == null) continue;
            var it = new ValueItem();
            it.m_CurrentHolder = craftItems[i].SecondaryHolder;
            it.m_StartHolder = craftItems[i].PrimaryHolder;
            it.m_item = craftItems[i];
            hero.Add(it);
        }
        // The slots are refilled even with an empty bag, so sold items do not stay shown.
        {
            // HeroInv is forced active while FillSlots runs and then set back, so its earlier
            // visibility is kept.
            bool activeness = HeroInv.gameObject.active;
            HeroInv.gameObject.SetActiveRecursively(true);
            ItemInventory.FillSlots(HeroInv.transform, hero);

            HeroInv.gameObject.SetActiveRecursively(activeness);
        }
    }
    void OnExpandClick()
    {
        PositionedLocation ul = new PositionedLocation(0, RecipeKind.ingridients);
        World.GoToScreenWithData(EScreenID.tower, new ScreenState(World.GetCurrentScreen(), (object)ul));
    }
    /// <summary>
    /// Sets each slot's look from the bag capacity for fltr and the count of free slots plus the
    /// count of items that match bagFiltr; any other filter counts no items.
    /// </summary>
    void SetInvSlots(Transform trans, ItemHolders fltr, HeroBagFiltr bagFiltr)
    {
        int slotsNumber = World.GetCharacter().GetBagCapacity(fltr);
        bool tmpBool = trans.gameObject.active;
        // GetComponentsInChildren skips inactive objects, so the root is activated first to reach
        // every slot and restored at the end.
        if (!tmpBool) trans.gameObject.SetActiveRecursively(true);

        SlotHandler[] slots = trans.GetComponentsInChildren<SlotHandler>();
        int nEndItem = World.GetCharacter().GetInventory().CountFreeSlots(bagFiltr);

        int nEndItem2 = 0;
        switch (bagFiltr)
        {
            case HeroBagFiltr.bag:
                nEndItem2 = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.bag, new List<EPlaceHolder> { EPlaceHolder.ingredient, EPlaceHolder.essence }).Count;
                break;
            case HeroBagFiltr.magic:
                nEndItem2 = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.bag, new List<EPlaceHolder> { EPlaceHolder.discounts }).Count;
                break;
            default:
                break;
        }

        UIFont font = World.GetFontComponent();

        // With capacity 10, 3 free and 4 items, slots 0–6 become expanded, 7–9 get the white
        // sprite and IsBusy, and slots 10 and up are greyed as locked.
        for (var i = 0; i < slots.Length; i++)
        {
            if (i < slotsNumber)
            {
                if (i >= nEndItem2 + nEndItem)
                {
                    slots[i].statusSprite.spriteName = "sl_white";
                    slots[i].IsBusy = true;
                }
                else
                {
                    var bgLabel = slots[i].transform.GetComponentInChildren<UILabel>();
                    // A slot with no UILabel child is skipped and keeps its old state.
                    if (bgLabel == null)
                        continue;
                    // Only the label named by ScreenOptions.GetBagName survives; any other label,
                    // such as an earlier expand label, is removed.
                    if (bgLabel.name != ScreenOptions.GetBagName())
                    {
                        Destroy(bgLabel.gameObject);
                    }
                    slots[i].isExpanded = true;
                    slots[i].statusSprite.spriteName = "sl_white";
                    slots[i].statusSprite.color = new Color(0, 0, 0, 0);
                }
            }
            else
            {
                slots[i].isExpanded = false;
                if (slots[i].SlotSprite != null)
                {
                    slots[i].SlotSprite.color = Color.white;
                }
                slots[i].statusSprite.color = Color.gray;

                // add "expand" label, unless an earlier pass already added one
                bool hasExpandLabel = false;
                // Looks for a label with locale ID 824 so repeated passes do not add a second one
                // to the same slot.
                foreach (UILabel oldLabel in slots[i].GetComponentsInChildren<UILabel>())
                {
                    if (oldLabel.LocaleID == 824)
                        hasExpandLabel = true;
                }
                if (!hasExpandLabel)
                {
                    UILabel bgLabel = NGUITools.AddWidget<UILabel>(slots[i].gameObject);
                    bgLabel.font = font;
                    bgLabel.transform.localPosition = new Vector3(0, 0, -1);
                    bgLabel.transform.localScale = new Vector3(14, 14, 1);
                    bgLabel.LocaleID = 824;
                    bgLabel.lineWidth = 55;
                }
            }
        }
        if (tmpBool != trans.gameObject.active)
            trans.gameObject.SetActiveRecursively(tmpBool);
    }
    void AddHero(ItemHandler _item)
    {

    }
    void PopHero(ItemHandler _item)
    {

    }
    void Sell(ItemHandler _item)
    {
    }
    void OnSellActiveState(int id)
    {
        NGUITools.SetActiveTransform(MarketTabs, id);
    }

    void ShowItemDescription(ItemHandler item)
    {
        // Unity reports a destroyed object as equal to null, so a message that arrives after
        // destruction does nothing.
        if (this == null) return;
        // Hands the item to whichever tab panel is open to show its details.
        MarketTabs[currTab].SendMessage("SelectItem", item);
    }
}
