/*
 * Runs a shop screen where the player drags or double-clicks items between merchant tabs, the
 * hero's equipment and the bag, and tracks every move locally until a server transaction commits
 * it or RevertTransaction undoes it. Each tracked item is a ValueItem pairing a start holder with
 * a current holder. m_MerchantItems, m_HeroItems, m_AppliedPotions and the two magic-potion
 * dictionaries hold these records, and the Get... methods sort them into buy, sell and hero-change
 * lists. Gold and experience change on the character as soon as an item moves, and the net change
 * is kept in buy_cost and shown in m_LabelSum. Leaving, switching screens, using a boost or buying
 * new stock first passes through ConfirmTransaction, whose dialog result starts a Transaction,
 * reverts every move, or cancels. Most server replies come back as callbacks that check whether
 * the component was destroyed, then reload player items and rebuild the slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Several handlers fetch a UIDisableObject from this GameObject with GetComponent and call it
/// without a null check, so that component must sit beside this one.
/// </summary>
public class MerchantHandler : BaseScreenHandler {
    /// <summary>
    /// Set only by OnTransactionError for error code 12015, then read and cleared by
    /// OnErrorDialogClosed. The other error handlers build their dialog info in local variables, so
    /// it stays null on those paths.
    /// </summary>
    private ItemTitleInfo m_ErrorInfo;
    /// <summary>
    /// The boost being bought or used. AddHeroBoosts creates it, and the dialog handlers replace it
    /// with their sender. The server error handlers read it to refund costs or put the item back in
    /// the bag.
    /// </summary>
    private ItemEntry m_CurrentEntry;
    /// <summary>
    /// Screen to open once pending moves are settled. GotoWithCheckTransactionMerchantEx stores it,
    /// and it is reset to EScreenID.invalid after each navigation.
    /// </summary>
    private EScreenID mUpSlotScreenID;

    // ---------------------------------
    // EQUIP
    // ---------------------------------
    public static EventHandler m_EquipChanged;
    /// <summary>
    /// Raised with null arguments at the end of every OnMerchantTabClick.
    /// </summary>
    public static EventHandler OnTabClick;

    // ---------------------------------
    // SCREEN
    // ---------------------------------

    public static EventHandler m_OnBack;

    // ---------------------------------
    // TABS
    // ---------------------------------

    public Transform[] HeroTabs;
    /// <summary>
    /// Index order is fixed by ReloadMerchantItems: 0 weapon, 1 outfit, 2 magic, 3 boost, 4 special
    /// boost. Only tabs 0 and 1 respond to the page buttons. HeroTabs uses 0 for the
    /// weapon-and-armor group, 1 for the other group, and 2 for the tab picked by OnSwitchTabSkills
    /// and in tutorial.
    /// </summary>
    public Transform[] MerchantTabs;

    /// <summary>
    /// Index of the last merchant tab activated by OnMerchantTabClick. OnNextPageClick and
    /// OnPrevPageClick act only while it is 0 or 1.
    /// </summary>
    private int m_CurrentMerchantTab;

    // ---------------------------------
    // INVENTORIES/SLOT GROUPS

    public RootInventoryHandler RootHeroInventory;
    /// <summary>
    /// Double-clicking an essence or ingredient in the bag drops it into the first SlotHandler
    /// under this inventory's InventoryHandler, which sells it.
    /// </summary>
    [SerializeField]
    private RootInventoryHandler RootMerchantInventory;

    /// <summary>
    /// One record for each merchant offer loaded by FillMerchantTab, plus one for each item dropped
    /// on the merchant through AddMerch. PopMerch removes non-stackable entries by reference.
    /// GetSellItems reports the entries whose start holder is not the merchant.
    /// </summary>
    public List<ValueItem> m_MerchantItems;
    /// <summary>
    /// Records for bag and equipped items. InitHeroItems rebuilds it; InitInventory and AddHero
    /// append to it. Loops that remove entries run from the end so the indexes not yet visited stay
    /// valid.
    /// </summary>
    public List<ValueItem> m_HeroItems;

    /// <summary>
    /// Potions dropped on the hero through AddHeroPotions. Every InitHeroItems call empties it,
    /// whatever filter it is given.
    /// </summary>
    public List<ValueItem> m_AppliedPotions;
    /// <summary>
    /// Static and keyed by item Key, so at most one potion of each key is recorded. Awake replaces
    /// it with a new dictionary, and OnBoostUpdate hands the same reference to a MagicItemStore.
    /// </summary>
    public static Dictionary<string, ValueItem> m_UseMagicPotions;
    /// <summary>
    /// Same shape as m_UseMagicPotions. It is read by the pending, buy and merchant-change checks,
    /// and cleared after each transaction and in RevertTransaction.
    /// </summary>
    public Dictionary<string, ValueItem> m_BuyMagicPotions;

    /// <summary>
    /// Character captured in Init. Start and InitHeroItems dereference it, so Init has to run
    /// before either.
    /// </summary>
    private CharacterInfo m_CharInfo;

    /// <summary>
    /// Hero preview created in Start. It is refreshed after equipment changes and deleted in
    /// OnDestroy.
    /// </summary>
    private SpriteAnimationWrapper visualLayerAndMapMediator;

    // ---------------------------------
    // INFO
    public UILabel labelEmpty;
    /// <summary>
    /// HideEmptyLbl shows either labelEmpty or these four labels, never both at once.
    /// </summary>
    public UILabel labelItemName;
    public UILabel labelItemSkills;
    public UILabel labelItemDesc;
    public UILabel labelItemCost;
    
    /// <summary>
    /// SetVisiblePageBtns enables or disables both page buttons together.
    /// </summary>
    public Transform buttonPageNext;
    public Transform buttonPagePrev;

    /// <summary>
    /// Callback passed to OnClose. It is invoked at most once, then cleared, either in
    /// OnCloseItemsLoaded or in OnRefreshDone.
    /// </summary>
    private EventHandler onClose;

    // ---------------------------------
    // TRANSACTION
    private static Transaction m_Transaction;
    /// <summary>
    /// Usually shows buy_cost formatted by SetLabelSumma. ConfirmTransaction overwrites it with a
    /// total that may also include a pending boost.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelSum;

    // ---------------------------------
    // APPLY BOOST
    [SerializeField]
    private UIButtonColored m_NewItems;

    /// <summary>
    /// Receives items double-clicked off the hero and consumables bought from the merchant. Its tab
    /// is switched on when it takes an item.
    /// </summary>
    [SerializeField]
    private InventoryHandler m_Bag;
    /// <summary>
    /// Its tab is switched on when an amulet is bought while the hero inventory for amulets has no
    /// empty slot.
    /// </summary>
    [SerializeField]
    private InventoryHandler m_Magic;
    /// <summary>
    /// ClusterCurrentSkills is re-run after every local move so the skill display follows the
    /// temporary equipment.
    /// </summary>
    [SerializeField]
    private GUISkillHandler m_SkillHandler;

    /// <summary>
    /// Gets an "AddMagic" message from AddHeroMagicPotions and a ReloadMagic call after
    /// RevertTransaction removes merchant potions.
    /// </summary>
    [SerializeField]
    private BoostPanelHandler m_BoostPanel;

    // ---------------------------------
    // COST
    public UISlider slotGroupSlider;

    /// <summary>
    /// Net local change in the two currencies: index 0 follows gold and index 1 follows experience,
    /// matching SetGold and SetExperience. Start creates it. Example: taking a merchant item
    /// costing {100, 0} through PopMerch gives {-100, 0}; dropping it back through AddMerch returns
    /// it to {0, 0}.
    /// </summary>
    private int[] buy_cost;

    /// <summary>
    /// Static flag, true from Awake until OnDestroy.
    /// </summary>
    public static bool IsActive = false;

    /// <summary>
    /// Hero tab 2 is the tab the tutorial also forces in RefreshAllItems.
    /// </summary>
    private void OnSwitchTabSkills() {
        OnHeroTabClick(2);
    }

    /// <summary>
    /// Unity calls this with pause false when the app resumes. Applied potions whose start holder
    /// is none are put back into a free bag slot. When no slot is free, the potion is still counted
    /// as changed but left unplaced.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if(!pause) {
            bool isChanged = false;
            foreach(ValueItem item in m_AppliedPotions) {
                if(item.m_item.PrimaryHolder == ItemHolders.none) {
                    isChanged = true;
                    // The bag capacity is passed to FindFreeSlot as the search limit; -1 means no
                    // slot was found.
                    int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                    int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, item.m_item);
                    if(idItem != -1)
                        World.GetCharacter().GetInventory().PlaceItem(item.m_item, ItemLocation.bag, idItem);
                }
            }
            if(isChanged) {
                // Keeps only records bought from the merchant. InitHeroItems with a filter other
                // than all does not clear m_HeroItems, so the bag records it appends sit next to
                // these.
                List<ValueItem> list1 = new List<ValueItem>();

                for(int i = 0;i < m_HeroItems.Count;i++) {
                    if(m_HeroItems[i].m_item.PrimaryHolder == ItemHolders.merchant)
                        list1.Add(m_HeroItems[i]);
                }
                m_HeroItems = list1;

                InitHeroItems(FilterFlags.magic_potions);

                RefreshHero();
            }
            // Runs even when nothing was placed, so every pause-and-resume empties the
            // applied-potion list.
            m_AppliedPotions.Clear();
        }
    }

    /// <summary>
    /// Discards all hero tracking and the inventory's temporary items, then rebuilds the preview,
    /// the bag records and the equipment slots from the character's current state.
    /// </summary>
    void ClearTransaction() {
        m_HeroItems.Clear();
        World.GetCharacter().GetInventory().ClearTempItems();
        visualLayerAndMapMediator.Refresh();
        InitHeroItems();
        InitInventory();
    }

    /// <summary>
    /// Ignored during the tutorial. Otherwise it leaves for the tower screen through the same
    /// pending-change check as OnExpandClick.
    /// </summary>
    void OnDlgNotEnoughSlotsTower() {
        if(World.GetCharacter().InTutorial == false)
            GotoWithCheckTransactionMerchantEx(EScreenID.tower);
    }

    /// <summary>
    /// Sets req.is_exist when any hero record has key "b_015" and leaves it unchanged otherwise.
    /// </summary>
    void IsExistBoost_epic(ExistenceInfo req) {
        foreach(ValueItem item in m_HeroItems) {
            if(item.m_item.Key == "b_015") {
                req.is_exist = true;
                break;
            }
        }
    }

    #region  Buy magic potions
    /// <summary>
    /// Callback after the use-items packet: reloads the player's items from the server with no
    /// further callback.
    /// </summary>
    void RequestPlayerItems(object sender, EventArgs e) {
        Packet pkt = new PlayerItemsPacket();
        ServerHandler.QueuePacket(pkt);
    }

    /// <summary>
    /// Plays the drink effect, sends a use request for this single item, and then refreshes player
    /// items through RequestPlayerItems.
    /// </summary>
    internal void AddHeroMagicDiscount(ItemHandler it) {
        World.PlayFx("ui_drink");
        List<Item> items = new List<Item>();
        items.Add(it.item);
        ServerHandler.QueuePacketWithCallback(new UseItemsPacket(items), new EventHandler(RequestPlayerItems));
    }
    #endregion

    /// <summary>
    /// A destroyed Unity object compares equal to null through UnityEngine.Object's overloaded ==.
    /// That is why server callbacks here start with this check: the reply can arrive after the
    /// screen has closed.
    /// </summary>
    void ReloadItems(object sender, EventArgs e) {
        if(this == null)
            return;

        PlayerItemsPacket pkt = new PlayerItemsPacket();
        ServerHandler.QueuePacketWithCallback(pkt, new EventHandler(OnItemsReloaded));
    }

    /// <summary>
    /// Rebuilds every tab from the reloaded items and then asks for dealer prices with no callback.
    /// </summary>
    void OnItemsReloaded(object sender, EventArgs e) {
        if(this == null)
            return;

        RefreshAllItems(null, null);

        Packet pkt = new DealerPricesPacket();
        ServerHandler.QueuePacket(pkt);
    }

    /// <summary>
    /// Double-click handler that chooses the move by the holder of the inventory that was clicked.
    /// Every branch ends by dropping the item onto the first slot of a target inventory, the same
    /// path a drag uses. Tutorial mode and a missing slot, handler or item do nothing.
    /// </summary>
    void OnItemDblclick(SlotInventoryArgs sdc) {
        if(World.GetCharacter().InTutorial) return;
        if(sdc == null || sdc.Slot == null || sdc.Slot.SlotItem == null || sdc.Slot.SlotItem.item == null)
            return;
        Item item = sdc.Slot.SlotItem.item;
        switch(sdc.Inventory.mItemHolder) {
            #region ItemHolders.bag
            // Bag item: essences and ingredients go straight to the merchant. Anything else must
            // pass the timer, lock, active-boost, equip-state and ring checks before it is
            // equipped.
            case ItemHolders.bag: {
                if(item.IsBlocked)
                    return;

                InventorySlotArgs ti = new InventorySlotArgs();

                if(item.PlaceHolder == EPlaceHolder.essence ||
                item.PlaceHolder == EPlaceHolder.ingredient) {
                    InventoryHandler ih = RootMerchantInventory.GetComponent<InventoryHandler>();

                    // PopHero re-adds the item to the bag list, so DetachItem is called next to
                    // take it out of its current inventory place before the drop.
                    PopHero(sdc.Slot.SlotItem);
                    World.GetCharacter().GetInventory().DetachItem(item);

                    ti.Inventory = ih;
                    ti.Slot = ih.transform.GetComponentInChildren<SlotHandler>();

                    // TryDropTo receives the item's position, parent and icon scale here; these
                    // three assignments repeat before every drop in this method.
                    sdc.Slot.SlotItem.dropPosition = sdc.Slot.SlotItem.transform.localPosition;
                    sdc.Slot.SlotItem.originalParent = sdc.Slot.SlotItem.transform.parent;

                    sdc.Slot.SlotItem.slotScale = sdc.Slot.SlotItem.transform.GetComponentInChildren<UITexture>().transform.localScale;
                    sdc.Slot.SlotItem.TryDropTo(ti);
                    sdc.Slot.ClearSelected();
                    // Clears selection across the whole UI root, while the other branches clear it
                    // only under this screen's GameObject.
                    World.UiRoot.BroadcastMessage("ClearSelected");

                    return;
                }

                if(World.GetCharacter().IsAnyTimerRunning())
                    return;

                if(World.GetCharacter().GetInventory().IsItemLocked(item.Key)) {
                    ItemInventory.ShowItemUnavailableDialog();
                    return;
                }

                if(item.PlaceHolder == EPlaceHolder.boost && World.GetCharacter().GetInventory().IsBoostActive(item.Key)) {
                    ItemInventory.ShowItemUnavailableDialog();
                    return;
                }

                if(World.GetCharacter().GetEquipState(item) != EEquipState.possible) {
                    ItemInventory.ShowEquipStateDialog(World.GetCharacter().GetEquipState(item), item);
                    return;
                }

                // Rings are refused while life equals max life, so they can't be used at full
                // health.
                if(Item.IsRing(item) && World.GetCharacter() != null && World.GetCharacter().GetLife() == World.GetCharacter().GetMaxLife()) {
                    ItemInventory.ShowFullHealthDialog();
                    return;
                }

                // The first hero inventory whose ReciveEquipTypes lists the item's place holder
                // takes the item. When no inventory accepts it, the case falls through to break
                // with nothing changed.
                foreach(InventoryHandler ih in RootHeroInventory.InventoryHandlerList) {
                    if(ih.ReciveEquipTypes.Contains(item.PlaceHolder)) {
                        PopHero(sdc.Slot.SlotItem);

                        ti.Inventory = ih;
                        ti.Slot = ih.transform.GetComponentInChildren<SlotHandler>();

                        sdc.Slot.SlotItem.dropPosition = sdc.Slot.SlotItem.transform.localPosition;
                        sdc.Slot.SlotItem.originalParent = sdc.Slot.SlotItem.transform.parent;

                        sdc.Slot.SlotItem.slotScale = sdc.Slot.SlotItem.transform.GetComponentInChildren<UITexture>().transform.localScale;
                        bool ret = sdc.Slot.SlotItem.TryDropTo(ti);
                        // A failed drop leaves the item where it was, so AddHero puts back the
                        // hero record that PopHero removed.
                        if(ret == false)
                            AddHero(sdc.Slot.SlotItem);

                        gameObject.BroadcastMessage("ClearSelected");

                        return;
                    }
                }
            }
            break;

            #endregion

            #region ItemHolders.hero

            // Equipped item: moved to the bag only when the bag accepts its place holder. Other
            // equipped items are ignored.
            case ItemHolders.hero: {
                InventorySlotArgs ti = new InventorySlotArgs();

                if(m_Bag.ReciveEquipTypes.Contains(item.PlaceHolder)) {
                    int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                    int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, item);
                    // With no free bag slot, the bag is scanned for an item with the same place
                    // holder. Finding one whose equip state is not req_level sets isCreateSlot and
                    // stops the scan. Finding none opens dialog 48, whose Tower button leads to
                    // OnNotEnoughSlotsResult.
                    if(idItem == -1) {
                        bool isCreateSlot = false;
                        bool isReqLevel = false;

                        foreach(Item it in World.GetCharacter().GetInventory().BagSlots) {
                            if(it != null && it.PlaceHolder == item.PlaceHolder) {
                                EEquipState state = World.GetCharacter().GetEquipState(it);
                                if(state == EEquipState.req_level) {
                                    isReqLevel = true;
                                } else {
                                    isCreateSlot = true;
                                    isReqLevel = false;
                                    break;
                                }
                            }
                        }

                        if(!isCreateSlot) {
                            Dlg.ShowDialogWindowNGUI(48, new ButtonResultHandler(OnNotEnoughSlotsResult));
                            return;
                        } else if(isReqLevel) {
                            Dlg.ShowDialogWindowNGUI(16);
                            return;
                        }
                    }

                    // When no free slot was found, idItem stays -1: the drop into the bag is still
                    // tried, but the explicit PlaceItem below is skipped.
                    PopHero(sdc.Slot.SlotItem);
                    World.GetCharacter().GetInventory().DetachItem(item);

                    ti.Inventory = m_Bag;
                    ti.Slot = m_Bag.transform.GetComponentInChildren<SlotHandler>();
                    // Shows the bag tab so the item is visible where it lands.
                    ti.Inventory.TabButtonOn();

                    sdc.Slot.SlotItem.dropPosition = sdc.Slot.SlotItem.transform.localPosition;
                    sdc.Slot.SlotItem.originalParent = sdc.Slot.SlotItem.transform.parent;

                    sdc.Slot.SlotItem.slotScale = sdc.Slot.SlotItem.transform.GetComponentInChildren<UITexture>().transform.localScale;
                    if(sdc.Slot.SlotItem.TryDropTo(ti) && idItem != -1) {
                        World.GetCharacter().PlaceItem(item, ItemLocation.bag, idItem);
                    }

                    gameObject.BroadcastMessage("ClearSelected");
                    return;
                }
            }
            break;

            #endregion

            #region ItemHolders.merchant

            // Merchant item: bought into the bag or onto the hero. Consumables are copied so the
            // merchant slot keeps its own object; other items are charged through PopMerch before
            // they move.
            case ItemHolders.merchant: {
                // Items that can't be bought open an explanation dialog: 240 for key "b_015",
                // otherwise 206 with an "hours" value. It is whole hours from quest_spend_minutes,
                // using integer division, so 125 minutes shows "2".
                if(item.CanBuy == false) {
                    if(item.Key == "b_015") {
                        WrapWndParams wp_1 = Dlg.GetWndParams(240, null);
                        Dlg.ShowDialogWindowNGUI(wp_1);
                        return;
                    }
                    WrapWndParams wp = Dlg.GetWndParams(206, null);
                    wp.Values = new Dictionary<string, object>();
                    string hours = (World.GetCharacter().Statistics[EStatistics.quest_spend_minutes] / 60).ToString();
                    wp.Values.Add("hours", hours);
                    Dlg.ShowDialogWindowNGUI(wp);
                    return;
                }

                EEquipState state = World.GetCharacter().GetEquipState(item);
                if(state == EEquipState.req_level) {
                    ItemInventory.ShowEquipStateDialog(state, item);
                    return;
                }

                // Only the possible state continues; any other state besides req_level ends the
                // double-click with nothing shown.
                if(state == EEquipState.possible) {
                    if(sdc.Inventory.HasEnoughResources(item) == false)
                        return;

                    bool isEquipItemChanged = true;
                    // Equipment slots are indexed by place holder minus one, so place holder value
                    // 1 reads equip index 0. An occupied slot needs an empty bag slot for the
                    // swapped-out item; without one, the move still runs but is not charged.
                    Item itemState = World.GetCharacter().GetInventory().GetItemAt((int)item.PlaceHolder - 1, ItemLocation.equip);
                    if(itemState != null) {
                        SlotHandler sh_1 = m_Bag.FindEmptySlot();
                        if(sh_1 == null) {
                            isEquipItemChanged = false;
                        } else {
                            m_Bag.TabButtonOn();
                        }
                    }

                    // Non-ring consumables land in the bag, so a missing free bag slot also blocks
                    // the charge.
                    if(InventoryHandler.IsConsumable(item) && !Item.IsRing(item)) {
                        int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                        int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, item);
                        if(idItem == -1)
                            isEquipItemChanged = false;
                    }

                    InventorySlotArgs tis = new InventorySlotArgs();
                    if(InventoryHandler.IsConsumable(item)) {
                        // The copy goes to the target while the original stays in the merchant
                        // slot. The copy takes the original's holders, item, parent, scale and
                        // position, with dragging turned off.
                        GameObject go = (GameObject)GameObject.Instantiate(sdc.Slot.SlotItem.gameObject);
                        go.name = sdc.Slot.SlotItem.gameObject.name;
                        ItemHandler ch = go.GetComponent<ItemHandler>();
                        ch.isDragging = false;
                        ch.StartHolder = sdc.Slot.SlotItem.StartHolder;
                        ch.CurrHolder = sdc.Slot.SlotItem.CurrHolder;
                        ch.item = sdc.Slot.SlotItem.item;
                        go.transform.parent = sdc.Slot.SlotItem.transform.parent;
                        go.transform.localScale = sdc.Slot.SlotItem.transform.localScale;
                        go.transform.localPosition = sdc.Slot.SlotItem.transform.localPosition;
                        InventoryHandler _ih = m_Bag;
                        // Rings go to the hero inventory for their place holder when one exists,
                        // otherwise to the bag. They obey the same timer and full-health rules as
                        // the bag branch, and the copy is destroyed when either rule stops the
                        // move.
                        if(Item.IsRing(item)) {
                            if(World.GetCharacter().IsAnyTimerRunning()) {
                                Destroy(go);
                                return;
                            }

                            if(World.GetCharacter() != null && World.GetCharacter().GetLife() == World.GetCharacter().GetMaxLife()) {
                                ItemInventory.ShowFullHealthDialog();
                                Destroy(go);
                                return;
                            }

                            InventoryHandler _ih1 = RootHeroInventory.FindInventoryHandler(item.PlaceHolder);
                            if(_ih1 != null)
                                _ih = _ih1;
                        }
                        tis.Inventory = _ih;
                        tis.Slot = _ih.transform.GetComponentInChildren<SlotHandler>();

                        ch.dropPosition = sdc.Slot.SlotItem.transform.localPosition;
                        ch.originalParent = sdc.Slot.SlotItem.transform.parent;

                        ch.slotScale = sdc.Slot.SlotItem.transform.GetComponentInChildren<UITexture>().transform.localScale;
                        bool ret1 = ch.TryDropTo(tis);
                        gameObject.BroadcastMessage("ClearSelected");
                        // Charged only after a successful drop with room for the item, through
                        // SetHeroCost, which charges each currency only if it stays at zero or
                        // above.
                        if(isEquipItemChanged && ret1) {
                            SetHeroCost(item);
                        }
                    } else {
                        if(World.GetCharacter().IsAnyTimerRunning())
                            return;

                        // Non-consumables need a hero inventory for their place holder. When none
                        // exists, nothing happens.
                        InventoryHandler _ih1 = RootHeroInventory.FindInventoryHandler(item.PlaceHolder);
                        if(_ih1 != null) {
                            SlotHandler sh_2 = _ih1.FindEmptySlot();
                            if(sh_2 == null && item.PlaceHolder == EPlaceHolder.amulet) {
                                m_Magic.TabButtonOn();
                            }
                            // PopMerch sets the holders, removes the merchant record and charges
                            // gold and experience before the drop is attempted.
                            PopMerch(sdc.Slot.SlotItem);
                            tis.Inventory = _ih1;
                            tis.Slot = _ih1.transform.GetComponentInChildren<SlotHandler>();

                            sdc.Slot.SlotItem.dropPosition = sdc.Slot.SlotItem.transform.localPosition;
                            sdc.Slot.SlotItem.originalParent = sdc.Slot.SlotItem.transform.parent;

                            sdc.Slot.SlotItem.slotScale = sdc.Slot.SlotItem.transform.GetComponentInChildren<UITexture>().transform.localScale;
                            sdc.Slot.SlotItem.TryDropTo(tis);
                            gameObject.BroadcastMessage("ClearSelected");
                        }
                    }
                }
            }
            break;

            #endregion
        }
    }

    /// <summary>
    /// Tower button handler for dialog 48. It forwards OnDlgNotEnoughSlotsTower to the tower window
    /// if found, otherwise to the small target window. Always returns true.
    /// </summary>
    bool OnNotEnoughSlotsResult(object sender, EButton e) {
        if(e == EButton.Tower) {
            GameObject dlg = GameObject.Find(ScreenOptions.TowerWindow());
            if(dlg != null) {
                dlg.SendMessage("OnDlgNotEnoughSlotsTower");
            } else {
                dlg = GameObject.Find(ScreenOptions.SmallTargetWindow());
                if(dlg != null) {
                    dlg.SendMessage("OnDlgNotEnoughSlotsTower");
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Each currency is checked alone. Example: with gold 50, experience 20 and cost {80, 10}, gold
    /// stays 50 and experience drops to 10, with buy_cost[1] lowered by 10.
    /// </summary>
    private void SetHeroCost(Item item) {
        if(World.GetCharacter().GetGold() - item.Cost[0] >= 0) {
            buy_cost[0] -= item.Cost[0];
            World.GetCharacter().SetGold(World.GetCharacter().GetGold() - item.Cost[0]);
        }
        if(World.GetCharacter().GetExperience() - item.Cost[1] >= 0) {
            buy_cost[1] -= item.Cost[1];
            World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() - item.Cost[1]);
        }
        SetLabelSumma();
    }

    /// <summary>
    /// Opens the confirm dialog for the pending changes. The par value is handed to the result
    /// handler as its sender, which is why handlers cast their sender to ItemEntry or EScreenID.
    /// </summary>
    void ConfirmTransaction(ButtonResultHandler dlg_rez, object par) {
        if(this == null)
            return;

        List<Item> merch_l = GetBuyItems();
        List<Item> merch_l1 = GetSellItems();
        List<Item> merch_l2 = GetBuyItemsHero();

        // From here merch_l holds both bought-to-bag and bought-to-hero items, so merch_l2's count
        // is also included in it.
        merch_l.AddRange(merch_l2);
        int count = merch_l.Count + merch_l1.Count;

        // More than four moved items, or tutorial mode, selects the large dialog. Example: three
        // bought and two sold makes five, so the large one opens.
        string GUIName = count > 4 || World.GetCharacter().InTutorial ? "GUIInterface/GUIConfirmTransaction" : "GUIInterface/GUIConfirmTransactionSmall";

        GameObject go_1 = GameObject.Find(GUIName);
        // An already open dialog of the same kind blocks a second one; the call then does nothing
        // and the handler is never called.
        if(go_1 != null)
            return;

        if(World.UseDebugLog)
            Debug.Log("COUNT buy ---- " + merch_l.Count + " " + merch_l1.Count + " " + merch_l2.Count);

        // With nothing bought or sold, the handler gets No right away and no dialog is shown.
        if(merch_l.Count + merch_l1.Count + merch_l2.Count == 0 && dlg_rez != null) {
            dlg_rez(par, EButton.No);
            return;
        }

        bool isSnapped = !World.GetCharacter().InTutorial;
        GameObject go = World.CreateDialogSnapped(GUIName, ScreenOptions.DialogWindow(), isSnapped, true);
        Vector3 pos = go.transform.localPosition;
        // Moves the dialog 6 units toward the camera on z so it draws in front of the screen.
        pos.z -= 6f;
        go.transform.localPosition = pos;

        TransactionDlgHandler th = go.GetComponent<TransactionDlgHandler>();

        int[] mb = new int[2];
        mb[0] = buy_cost[0];
        mb[1] = buy_cost[1];

        // A boost not yet owned (IsUse false) has not been charged into buy_cost yet, so its cost
        // is added to the displayed total.
        if(par != null && par is ItemEntry) {
            ItemEntry entry = (ItemEntry)par;
            if(!entry.IsUse) {
                mb[0] += entry.Item.Cost[0];
                mb[1] += entry.Item.Cost[1];
            }
        }

        m_LabelSum.text = PriceFormatter.FormatCost(mb);
        // When the tally formats to empty text, the shown total is built again from the costs of
        // every bought item.
        if(m_LabelSum.text == string.Empty) {
            for(int i = 0;i < merch_l.Count;i++) {
                mb[0] += merch_l[i].Cost[0];
                mb[1] += merch_l[i].Cost[1];
            }
            m_LabelSum.text = PriceFormatter.FormatCost(mb);
        }

        th.Init(merch_l, merch_l1, m_LabelSum.text, dlg_rez, par);
    }

    /// <summary>
    /// Remembers the target screen first, because the confirm result and OnSuccessClose both
    /// navigate to mUpSlotScreenID later.
    /// </summary>
    void GotoWithCheckTransactionMerchantEx(EScreenID id) {
        mUpSlotScreenID = id;
        if(HasPendingChanges()) {
            ConfirmTransaction(new ButtonResultHandler(OnDlgNotEnoughSlotsConfirmTransation), id);
        } else {
            OnSuccessClose();
        }
    }

    /// <summary>
    /// Without pending merchant changes, only hero moves need committing. Hero and applied-potion
    /// records are sent to TryMoveHeroItems, then items are reloaded before navigating.
    /// </summary>
    void OnSuccessClose() {
        ItemInventory.ResetItems(m_HeroItems);
        List<ValueItem> items = new List<ValueItem>();
        items.AddRange(m_HeroItems);
        items.AddRange(m_AppliedPotions);
        ItemInventory.TryMoveHeroItems(items, new EventHandler(SuccessCloseDone));
    }

    void SuccessCloseDone(object sender, EventArgs e) {
        if(this == null)
            return;

        ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), new EventHandler(OnSuccessCloseDone));
    }

    void OnSuccessCloseDone(object sender, EventArgs e) {
        if(this == null)
            return;

        // Runs after the reloaded items arrive, so the next screen sees the committed inventory.
        World.GoToScreenWithData(mUpSlotScreenID, new ScreenState());
        mUpSlotScreenID = EScreenID.invalid;
    }

    /// <summary>
    /// Called from many callbacks, so it checks for a destroyed component before touching the
    /// label.
    /// </summary>
    void SetLabelSumma() {
        if(this == null)
            return;

        m_LabelSum.text = PriceFormatter.FormatCost(buy_cost);
    }

    /// <summary>
    /// True when any hero or applied-potion record has a current holder different from its start
    /// holder. Records with no item are skipped.
    /// </summary>
    internal bool HasHeroItemsMoved() {
        foreach(ValueItem item in m_HeroItems) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder != item.m_CurrentHolder) {
                return true;
            }
        }

        foreach(ValueItem item in m_AppliedPotions) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder != item.m_CurrentHolder) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when something needs a merchant transaction. That covers a merchant record that has
    /// moved, and any hero, applied-potion or magic-potion record that started at the merchant.
    /// Moves only between bag and hero do not count.
    /// </summary>
    internal bool HasPendingChanges() {
        foreach(ValueItem item in m_MerchantItems) {
            if(item.m_item == null)
                continue;
            if(item.m_CurrentHolder != item.m_StartHolder) {
                return true;
            }
        }

        foreach(ValueItem item in m_HeroItems) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder == ItemHolders.merchant) {
                return true;
            }
        }

        foreach(ValueItem item in m_AppliedPotions) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder == ItemHolders.merchant) {
                return true;
            }
        }

        foreach(KeyValuePair<string, ValueItem> item in m_BuyMagicPotions) {
            if(item.Value.m_item == null)
                continue;
            if(item.Value.m_StartHolder == ItemHolders.merchant) {
                return true;
            }
        }

        foreach(KeyValuePair<string, ValueItem> item in m_UseMagicPotions) {
            if(item.Value.m_item == null)
                continue;
            if(item.Value.m_StartHolder == ItemHolders.merchant) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Items bought from the merchant and now on the hero. Hero and applied-potion items are
    /// serialized in batches by BuyAndUsePacket.BuildItemStrings; magic potions are serialized one
    /// by one with ToJsonWithAmount(0).
    /// </summary>
    List<string> GetMerchantChangedItems() {
        List<string> changedItems = new List<string>();
        List<Item> list_2 = new List<Item>();
        foreach(ValueItem item in m_HeroItems) {
            if(item.m_CurrentHolder == ItemHolders.hero && item.m_StartHolder == ItemHolders.merchant) {
                list_2.Add(item.m_item);
            }
        }
        if(list_2.Count > 0)
            changedItems.AddRange(BuyAndUsePacket.BuildItemStrings(list_2));

        list_2.Clear();
        foreach(ValueItem item in m_AppliedPotions) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder == ItemHolders.merchant && item.m_CurrentHolder == ItemHolders.hero) {
                list_2.Add(item.m_item);
            }
        }
        if(list_2.Count > 0)
            changedItems.AddRange(BuyAndUsePacket.BuildItemStrings(list_2));

        list_2.Clear();

        foreach(KeyValuePair<string, ValueItem> kvp in m_UseMagicPotions) {
            if(kvp.Value.m_item == null)
                continue;
            if(kvp.Value.m_StartHolder == ItemHolders.merchant) {
                if(kvp.Value.m_CurrentHolder == ItemHolders.hero) {
                    changedItems.Add(kvp.Value.m_item.ToJsonWithAmount(0));
                }
            }
        }

        foreach(KeyValuePair<string, ValueItem> kvp in m_BuyMagicPotions) {
            if(kvp.Value.m_item == null)
                continue;
            if(kvp.Value.m_StartHolder == ItemHolders.merchant) {
                if(kvp.Value.m_CurrentHolder == ItemHolders.hero) {
                    changedItems.Add(kvp.Value.m_item.ToJsonWithAmount(0));
                }
            }
        }

        return changedItems;
    }

    /// <summary>
    /// Uids of items moved from the bag (start holder none) onto the hero.
    /// </summary>
    List<string> GetHeroChangedItems() {
        List<string> changedItems = new List<string>();
        foreach(ValueItem item in m_HeroItems) {
            if(item.m_CurrentHolder == ItemHolders.hero && item.m_StartHolder == ItemHolders.none) {
                changedItems.Add(item.m_item.Uid);
            }
        }
        foreach(ValueItem item in m_AppliedPotions) {
            if(item.m_CurrentHolder == ItemHolders.hero && item.m_StartHolder == ItemHolders.none && item.m_item != null) {
                changedItems.Add(item.m_item.Uid);
            }
        }

        return changedItems;
    }

    /// <summary>
    /// Uids of items taken off the hero into the bag. DropSwappedHeroItems removes swapped pairs
    /// first, so a replaced item does not show up here.
    /// </summary>
    List<string> GetChangedItemsBagHero() {
        List<string> changedItems = new List<string>();

        foreach(ValueItem item in m_HeroItems) {
            if(item.m_CurrentHolder == ItemHolders.none && item.m_StartHolder == ItemHolders.hero) {
                changedItems.Add(item.m_item.Uid);
            }
        }
        return changedItems;
    }

    /// <summary>
    /// Items bought from the merchant that now rest in the bag (current holder none).
    /// </summary>
    List<Item> GetBuyItems() {
        List<Item> result = new List<Item>();

        foreach(ValueItem item in m_HeroItems) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder == ItemHolders.merchant && item.m_CurrentHolder == ItemHolders.none) {
                result.Add(item.m_item);
            }
        }

        foreach(ValueItem item in m_AppliedPotions) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder == ItemHolders.merchant && item.m_CurrentHolder == ItemHolders.none) {
                result.Add(item.m_item);
            }
        }

        foreach(KeyValuePair<string, ValueItem> item in m_UseMagicPotions) {
            if(item.Value.m_item == null)
                continue;
            if(item.Value.m_StartHolder == ItemHolders.merchant) {
                if(item.Value.m_CurrentHolder == ItemHolders.none) {
                    result.Add(item.Value.m_item);
                }
            }
        }

        foreach(KeyValuePair<string, ValueItem> item in m_BuyMagicPotions) {
            if(item.Value.m_item == null)
                continue;
            if(item.Value.m_StartHolder == ItemHolders.merchant) {
                if(item.Value.m_CurrentHolder == ItemHolders.none) {
                    result.Add(item.Value.m_item);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Items bought from the merchant that are now on the hero; ConfirmTransaction lists them
    /// together with GetBuyItems.
    /// </summary>
    List<Item> GetBuyItemsHero() {
        List<Item> result = new List<Item>();

        foreach(ValueItem item in m_HeroItems) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder == ItemHolders.merchant && item.m_CurrentHolder == ItemHolders.hero) {
                result.Add(item.m_item);
            }
        }

        foreach(ValueItem item in m_AppliedPotions) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder == ItemHolders.merchant && item.m_CurrentHolder == ItemHolders.hero) {
                result.Add(item.m_item);
            }
        }

        foreach(KeyValuePair<string, ValueItem> item in m_UseMagicPotions) {
            if(item.Value.m_item == null)
                continue;
            if(item.Value.m_StartHolder == ItemHolders.merchant) {
                if(item.Value.m_CurrentHolder == ItemHolders.hero) {
                    result.Add(item.Value.m_item);
                }
            }
        }

        foreach(KeyValuePair<string, ValueItem> item in m_BuyMagicPotions) {
            if(item.Value.m_item == null)
                continue;
            if(item.Value.m_StartHolder == ItemHolders.merchant) {
                if(item.Value.m_CurrentHolder == ItemHolders.hero) {
                    result.Add(item.Value.m_item);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Merchant records that did not start at the merchant, which means items the player sold.
    /// </summary>
    List<Item> GetSellItems() {
        List<Item> result = new List<Item>();

        foreach(ValueItem item in m_MerchantItems) {
            if(item.m_item == null)
                continue;
            if(item.m_StartHolder != ItemHolders.merchant) {
                result.Add(item.m_item);
            }
        }

        return result;
    }

    /// <summary>
    /// m_OnBack fires before any check. Pending changes open the confirm dialog; otherwise hero
    /// moves are committed and OnBackDone leaves the screen.
    /// </summary>
    void OnBack() {
        if(m_OnBack != null)
            m_OnBack(null, null);

        if(HasPendingChanges()) {
            ConfirmTransaction(new ButtonResultHandler(ConfirmExitMerchant), null);
        } else {
            CommitHeroItems(new EventHandler(OnBackDone));
        }
    }

    /// <summary>
    /// A null callback behaves like the back button. Otherwise items are reloaded first, so the
    /// pending check runs against fresh server state.
    /// </summary>
    internal void OnClose(EventHandler clb) {
        onClose = clb;
        if(onClose == null) {
            OnBack();
            return;
        }

        ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), new EventHandler(OnCloseItemsLoaded));
    }

    void OnCloseItemsLoaded(object sender, EventArgs e) {
        if(HasPendingChanges()) {
            ConfirmTransaction(new ButtonResultHandler(OnCloseConfirmResult), null);
        } else if(onClose != null) {
            onClose(null, null);
            onClose = null;
        }
    }

    /// <summary>
    /// Every branch ends in ReleaseUiAndRefresh, directly or after the transaction, so
    /// OnRefreshDone invokes the stored onClose callback in each case.
    /// </summary>
    bool OnCloseConfirmResult(object sender, EButton bt) {
        switch(bt) {
            case EButton.No:
                RevertTransaction();
                ReleaseUiAndRefresh(null, null);
                break;
            case EButton.Yes:
                UIDisableObject ud_2 = gameObject.GetComponent<UIDisableObject>();
                ud_2.DisableElements(true);
                // The leave-screen listener is removed before the transaction so CanLeaveScreen
                // does not open a second confirm dialog during it.
                World.RemoveCanLeaveScreenListener(new ConditionCheck(CanLeaveScreen));
                StartTransaction(new EventHandler(ReleaseUiAndRefresh), null);
                break;
            case EButton.Back:
                ReleaseUiAndRefresh(null, null);
                ReloadAllMerchantItems();
                break;
        }
        return true;
    }

    /// <summary>
    /// The static UpdateItemsFromServer flag was set by CommitHeroItems. It is consumed here with
    /// one item reload, and the screen goes back unless a modal dialog is open.
    /// </summary>
    void OnBackDone(object sender, EventArgs e) {
        if(this == null)
            return;

        if(BaseScreenHandler.UpdateItemsFromServer) {
            BaseScreenHandler.UpdateItemsFromServer = false;
            Packet pkt = new PlayerItemsPacket();
            ServerHandler.QueuePacket(pkt);
        }

        if(!ScreenBase.isActiveModalDialog)
            World.GoBackScreen();
    }

    /// <summary>
    /// Swapped pairs are dropped before the hero records are reset and sent. Applied potions and
    /// use-magic potions are sent with them. Success is recorded in the static flag that OnBackDone
    /// reads.
    /// </summary>
    void CommitHeroItems(EventHandler ev) {
        DropSwappedHeroItems();
        ItemInventory.ResetItems(m_HeroItems);
        List<ValueItem> items = new List<ValueItem>();
        items.AddRange(m_HeroItems);
        items.AddRange(m_AppliedPotions);

        foreach(KeyValuePair<string, ValueItem> item in m_UseMagicPotions) {
            items.Add(item.Value);
        }

        if(ItemInventory.TryMoveHeroItems(items, ev)) {
            BaseScreenHandler.UpdateItemsFromServer = true;
        }
    }

    /// <summary>
    /// Yes re-enables the UI and leaves only after the transaction and the item reload that
    /// follows. No reverts and leaves at once. Back keeps the player on the screen.
    /// </summary>
    bool ConfirmExitMerchant(object sender, EButton bt) {
        switch(bt) {
            case EButton.No:
                RevertTransaction();
                World.GoBackScreen();
                break;
            case EButton.Yes:
                UIDisableObject ud = gameObject.GetComponent<UIDisableObject>();
                ud.DisableElements(true);
                World.RemoveCanLeaveScreenListener(new ConditionCheck(CanLeaveScreen));
                StartTransaction(new EventHandler(OnExitTransactionDone), null);
                break;
            case EButton.Back:
                break;
        }
        return true;
    }

    /// <summary>
    /// Re-enables the UI first, then reloads items and finishes in OnRefreshDone.
    /// </summary>
    internal void ReleaseUiAndRefresh(object sender, EventArgs e) {
        if(this == null)
            return;

        UIDisableObject ud = gameObject.GetComponent<UIDisableObject>();
        ud.DisableElements(false);
        RequestItems(new EventHandler(OnRefreshDone));
    }

    void OnRefreshDone(object sender, EventArgs e) {
        if(onClose != null) {
            onClose(null, null);
            onClose = null;
        }

        InitHeroItems();
    }

    /// <summary>
    /// Items are requested before the UI is re-enabled; the screen leaves once they arrive.
    /// </summary>
    internal void OnExitTransactionDone(object sender, EventArgs e) {
        if(this == null)
            return;

        RequestItems(new EventHandler(OnExitRefreshed));

        UIDisableObject ud = gameObject.GetComponent<UIDisableObject>();
        ud.DisableElements(false);
    }

    void OnExitRefreshed(object sender, EventArgs e) {
        World.GoBackScreen();
    }

    /// <summary>
    /// Re-enables the UI and reloads items without waiting for a reply.
    /// </summary>
    internal void OnBoostTransactionClosed(object sender, EventArgs e) {
        RequestItems(null);

        UIDisableObject ud = gameObject.GetComponent<UIDisableObject>();
        ud.DisableElements(false);
    }

    /// <summary>
    /// Called when an item leaves a merchant slot. Stackable boosts and potions keep their merchant
    /// record because the merchant still offers them. Items the merchant originally owned are
    /// charged at Cost; items the player had sold are taken back at SaleCost.
    /// </summary>
    internal void PopMerch(ItemHandler it) {
        it.item.PrimaryHolder = it.StartHolder;
        it.item.SecondaryHolder = it.CurrHolder;

        bool isStackable = it.item.PlaceHolder == EPlaceHolder.boost || it.item.PlaceHolder == EPlaceHolder.potions;
        if(!isStackable && m_MerchantItems != null) {
            List<ValueItem> list = new List<ValueItem>();
            for(int i = 0;i < m_MerchantItems.Count;i++) {
                if(m_MerchantItems[i].m_item != it.item)
                    list.Add(m_MerchantItems[i]);
            }
            m_MerchantItems = list;
        }

        if(it.item.PrimaryHolder == ItemHolders.merchant) {
            buy_cost[0] -= it.item.Cost[0];
            buy_cost[1] -= it.item.Cost[1];
            World.GetCharacter().SetGold(World.GetCharacter().GetGold() - it.item.Cost[0]);
            World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() - it.item.Cost[1]);
        } else {
            buy_cost[0] -= it.item.SaleCost[0];
            buy_cost[1] -= it.item.SaleCost[1];
            World.GetCharacter().SetGold(World.GetCharacter().GetGold() - it.item.SaleCost[0]);
            World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() - it.item.SaleCost[1]);
        }
        m_SkillHandler.ClusterCurrentSkills();
        SetLabelSumma();
    }

    /// <summary>
    /// Called when an item leaves the hero side. The last matching record is found by scanning
    /// backward and removed; the item is then added to the character's bag items.
    /// </summary>
    internal void PopHero(ItemHandler it) {
        if(World.UseDebugLog)
            Debug.Log("-------------------   Hero PopHero  1 " + it.item.PrimaryHolder + " " + it.item.SecondaryHolder + " " + it.StartHolder + " " + it.CurrHolder);

        it.item.PrimaryHolder = it.StartHolder;
        it.item.SecondaryHolder = it.CurrHolder;

        if(m_HeroItems != null) {
            for(int i = m_HeroItems.Count - 1;i >= 0;i--) {
                if(m_HeroItems[i].m_item == it.item) {
                    m_HeroItems.RemoveAt(i);
                    break;
                }
            }
        }

        World.Instance.Character.AddBagItem(it.item);
        RefreshHero();
    }

    /// <summary>
    /// Called when an item lands on the merchant. A record is added with current holder merchant.
    /// Sold items credit SaleCost; items returned to the merchant credit back their full Cost,
    /// undoing PopMerch.
    /// </summary>
    internal void AddMerch(ItemBundle fr) {
        ItemHandler it = fr.Handler;
        it.item.PrimaryHolder = it.StartHolder;
        it.item.SecondaryHolder = it.CurrHolder;

        if(m_MerchantItems != null) {
            ValueItem vi = new ValueItem();
            vi.m_item = it.item;
            vi.m_CurrentHolder = ItemHolders.merchant;
            vi.m_StartHolder = it.item.PrimaryHolder;
            m_MerchantItems.Add(vi);
        }

        // Example: selling an item with SaleCost {30, 0} raises gold by 30 and buy_cost[0] by 30.
        if(it.item.PrimaryHolder == ItemHolders.none || it.item.PrimaryHolder == ItemHolders.hero) {
            buy_cost[0] += it.item.SaleCost[0];
            buy_cost[1] += it.item.SaleCost[1];
            World.GetCharacter().SetGold(World.GetCharacter().GetGold() + it.item.SaleCost[0]);
            World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() + it.item.SaleCost[1]);
        }

        if(it.item.PrimaryHolder == ItemHolders.merchant) {
            buy_cost[0] += it.item.Cost[0];
            buy_cost[1] += it.item.Cost[1];
            World.GetCharacter().SetGold(World.GetCharacter().GetGold() + it.item.Cost[0]);
            World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() + it.item.Cost[1]);
        }
        m_SkillHandler.ClusterCurrentSkills();
        SetLabelSumma();
    }

    /// <summary>
    /// Called when an item lands on the hero side. Non-consumables already tracked are ignored;
    /// consumables may be added more than once.
    /// </summary>
    internal void AddHero(ItemHandler it) {
        if(World.UseDebugLog)
            Debug.Log("------------------------ AddHero  aa  start=" + it.StartHolder + " curr=" + it.CurrHolder + " " + it.item.Key);

        it.item.PrimaryHolder = it.StartHolder;
        it.item.SecondaryHolder = it.CurrHolder;

        if(m_HeroItems != null) {
            if(World.UseDebugLog)
                Debug.Log("AddHero   m_HeroItems != null");

            ValueItem vi = new ValueItem();
            vi.m_item = it.item;
            vi.m_CurrentHolder = it.CurrHolder;
            vi.m_StartHolder = it.StartHolder;

            foreach(ValueItem item in m_HeroItems) {
                if(item.m_item == it.item && !InventoryHandler.IsConsumable(item.m_item)) {
                    if(World.UseDebugLog)
                        Debug.Log("AddHero   return;");
                    return;
                }
            }

            bool isExist = false;
            for(int i = 0;i < m_HeroItems.Count;i++) {
                if(m_HeroItems[i].m_item == it.item && !InventoryHandler.IsConsumable(it.item)) {
                    isExist = true;
                    break;
                }
            }

            if(!isExist) {
                m_HeroItems.Add(vi);
                // Items with no start or current holder are also given a free bag slot. When none
                // is free, the method returns before RefreshHero.
                if(vi.m_item.PrimaryHolder == ItemHolders.none && vi.m_item.SecondaryHolder == ItemHolders.none) {
                    int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                    int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, vi.m_item);
                    if(idItem == -1)
                        return;
                    World.GetCharacter().GetInventory().PlaceItem(vi.m_item, ItemLocation.bag, idItem);
                }
            }
        }
        RefreshHero();
    }

    /// <summary>
    /// Records the potion in m_AppliedPotions with holders taken from the handler.
    /// </summary>
    internal void AddHeroPotions(ItemHandler it) {
        it.item.PrimaryHolder = it.StartHolder;
        it.item.SecondaryHolder = it.CurrHolder;

        if(m_AppliedPotions != null) {
            ValueItem vi = new ValueItem();
            vi.m_item = it.item;
            vi.m_CurrentHolder = it.item.SecondaryHolder;
            vi.m_StartHolder = it.item.PrimaryHolder;
            m_AppliedPotions.Add(vi);
        }

        if(it.item.SecondaryHolder == ItemHolders.hero) {
            ItemHandlerPair ei = new ItemHandlerPair();
            ei.m_takeOn = it;
            ei.m_takeOff = null;
            // SendMessageUpwards also reaches this GameObject, so EquipIsChanged here receives a
            // take-on with no take-off and removes the potion from the character's items.
            gameObject.SendMessageUpwards("EquipIsChanged", ei);
        }
        m_SkillHandler.ClusterCurrentSkills();
        SetLabelSumma();
    }

    /// <summary>
    /// Only one potion of each key can be active. A duplicate shows the effect-active dialog and,
    /// if it came from the merchant, goes back through AddMerch, which refunds its Cost.
    /// </summary>
    internal void AddHeroMagicPotions(ItemHandler it) {
        if(m_UseMagicPotions.ContainsKey(it.item.Key)) {
            ItemInventory.ShowEffectActiveDialog();
            ItemBundle bundle = new ItemBundle();
            bundle.Callback = TransferKind.invalid;
            bundle.Handler = it;
            if(it.StartHolder == ItemHolders.merchant)
                AddMerch(bundle);
            return;
        }

        World.PlayFx("ui_drink");
        ValueItem vi = new ValueItem();
        vi.m_item = it.item;
        vi.m_CurrentHolder = it.CurrHolder;
        vi.m_StartHolder = it.StartHolder;
        m_UseMagicPotions.Add(it.item.Key, vi);
        m_BoostPanel.gameObject.SendMessage("AddMagic");
    }

    /// <summary>
    /// A boost that is already active is returned to the merchant and goes no further.
    /// </summary>
    internal void AddHeroBoosts(ItemHandler it) {
        if(World.GetCharacter().GetInventory().IsBoostActive(it.item.Key)) {
            ItemInventory.ShowEffectActiveDialog();
            ItemBundle bundle = new ItemBundle();
            bundle.Callback = TransferKind.invalid;
            bundle.Handler = it;
            AddMerch(bundle);
            return;
        }

        bool isUse = it.StartHolder == ItemHolders.hero || it.StartHolder == ItemHolders.bag;
        m_CurrentEntry = new ItemEntry(it.item, isUse);
        m_CurrentEntry.Handler = it;

        if(HasPendingChanges()) {
            ConfirmTransaction(new ButtonResultHandler(OnApplyBoostAfterConfirm), m_CurrentEntry);
        } else if(World.GetCharacter().HasBagSpace()) {
            CommitHeroItems(new EventHandler(OnHeroItemsCommitted));
        } else {
            ItemInventory.ShowItemUseDialog(new ButtonResultHandler(OnItemUseDialogResult), m_CurrentEntry);
        }
    }

    /// <summary>
    /// Opens the use dialog once the hero moves have been committed.
    /// </summary>
    void OnHeroItemsCommitted(object sender, EventArgs e) {
        if(this == null)
            return;

        ItemInventory.ShowItemUseDialog(new ButtonResultHandler(OnItemUseDialogResult), m_CurrentEntry);
    }

    /// <summary>
    /// Yes starts a transaction leaving out one occurrence of the boost from the buy list, then
    /// shows the use dialog. The tally is zeroed right away, before the transaction replies. No
    /// reverts everything. Back only refreshes the label while the boost is still an unplaced
    /// merchant item.
    /// </summary>
    bool OnApplyBoostAfterConfirm(object sender, EButton bt) {
        if(sender != null && sender is ItemEntry) {
            m_CurrentEntry = (ItemEntry)sender;
            switch(bt) {
                case EButton.No:
                    RevertTransaction();
                    RefreshAllItems(null, null);
                    break;
                case EButton.Yes:
                    Item exclude = null;
                    if(m_CurrentEntry != null)
                        exclude = m_CurrentEntry.Item;
                    StartTransaction(new EventHandler(ShowBoostUseDialog), exclude);
                    buy_cost[0] = 0;
                    buy_cost[1] = 0;
                    SetLabelSumma();
                    break;
                case EButton.Back:
                    if(m_CurrentEntry.Item.SecondaryHolder == ItemHolders.none && m_CurrentEntry.Item.PrimaryHolder == ItemHolders.merchant) {
                        if(World.UseDebugLog)
                            Debug.LogError("OnApplyBoostAfterConfirm ---- " + buy_cost[0] + " " + buy_cost[1]);
                        SetLabelSumma();
                    }
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Starts a transaction with nothing excluded and shows the boost use dialog when it finishes.
    /// </summary>
    void StartBoostTransaction(object sender, EventArgs e) {
        if(this == null)
            return;

        StartTransaction(new EventHandler(ShowBoostUseDialog), null);
    }

    void ShowBoostUseDialog(object sender, EventArgs e) {
        ItemInventory.ShowItemUseDialog(new ButtonResultHandler(OnBoostUseDialogResult), m_CurrentEntry);
    }

    /// <summary>
    /// Pending changes go through the confirm dialog with the entry as par; without any, a use
    /// request for the single item is sent right away.
    /// </summary>
    private void ApplyBoostFromBagToHero(ItemEntry st) {
        if(st == null)
            return;

        if(HasPendingChanges()) {
            ConfirmTransaction(new ButtonResultHandler(OnApplyBoostFromBagResult), st);
        } else {
            List<Item> items = new List<Item>();
            items.Add(st.Item);
            ServerHandler.QueuePacketWithCallback(new UseItemsPacket(items), new EventHandler(OnUseItemsDone));
        }
    }

    /// <summary>
    /// Reloads player items after a use request, with no further callback.
    /// </summary>
    void OnUseItemsDone(object sender, EventArgs e) {
        if(this == null)
            return;

        ServerHandler.QueuePacket(new PlayerItemsPacket());
    }

    /// <summary>
    /// No reverts the pending moves and still uses the boost. Yes queues the use request first,
    /// then starts the transaction, whose done callback reloads items and re-enables the UI.
    /// </summary>
    bool OnApplyBoostFromBagResult(object sender, EButton bt) {
        switch(bt) {
            case EButton.No:
                RevertTransaction();
                if(sender != null && sender is ItemEntry) {
                    ItemEntry entry = (ItemEntry)sender;
                    List<Item> items = new List<Item>();
                    items.Add(entry.Item);
                    ServerHandler.QueuePacketWithCallback(new UseItemsPacket(items), new EventHandler(OnUseItemsDone));
                }
                break;
            case EButton.Yes:
                UIDisableObject ud = gameObject.GetComponent<UIDisableObject>();
                ud.DisableElements(true);
                World.RemoveCanLeaveScreenListener(new ConditionCheck(CanLeaveScreen));
                if(sender != null && sender is ItemEntry) {
                    ItemEntry entry = (ItemEntry)sender;
                    List<Item> items = new List<Item>();
                    items.Add(entry.Item);
                    ServerHandler.QueuePacketWithCallback(new UseItemsPacket(items), null);
                }
                StartTransaction(new EventHandler(OnBoostTransactionClosed), null);
                break;
            case EButton.Back:
                break;
        }
        return true;
    }

    /// <summary>
    /// Clears the global transaction flag before anything else. Ok sends buy-and-use for a new
    /// boost or a use request for an owned one. Back zeroes the tally.
    /// </summary>
    bool OnBoostUseDialogResult(object sender, EButton bt) {
        Transaction.IsTransaction = false;
        m_CurrentEntry = (ItemEntry)sender;
        if(m_CurrentEntry == null)
            return true;

        switch(bt) {
            case EButton.Ok:
                if(!m_CurrentEntry.IsUse) {
                    List<Item> items = new List<Item>();
                    items.Add(m_CurrentEntry.Item);
                    ServerHandler.QueuePacketWithCallback(new BuyAndUsePacket(items), new EventHandler(OnBuyAndUseDone));
                } else {
                    List<Item> items = new List<Item>();
                    items.Add(m_CurrentEntry.Item);
                    ServerHandler.QueuePacketWithCallback(new UseItemsPacket(items), new EventHandler(OnUseItemDone));
                }
                break;
            case EButton.Back:
                buy_cost[0] = 0;
                buy_cost[1] = 0;
                SetLabelSumma();
                break;
        }
        return true;
    }

    /// <summary>
    /// Error 12003 shows the unavailable dialog and zeroes the tally. Error 12015 shows a named
    /// dialog and listens for the next item load until that dialog closes. Any other reply zeroes
    /// the tally, reloads items and clears the transaction flag.
    /// </summary>
    void OnBuyAndUseDone(object sender, EventArgs e) {
        if(this == null)
            return;

        if(sender != null && sender is ServerErrorResponse) {
            ServerErrorResponse msg = (ServerErrorResponse)sender;
            if(msg.ErrorCode == 12003) {
                ItemInventory.ShowItemUnavailableDialog();
                buy_cost[0] = 0;
                buy_cost[1] = 0;
                SetLabelSumma();
                return;
            }

            if(msg.ErrorCode == 12015) {
                ItemTitleInfo info = (ItemTitleInfo)msg.Data;
                info.Callback = new EventHandler(OnBuyAndUseErrorClosed);
                if(m_CurrentEntry != null)
                    info.item = m_CurrentEntry.Item;
                info.Mode = UseMode.buyanduse;
                // Registers an item-load listener that OnBuyAndUseErrorClosed removes again when
                // the dialog closes.
                World.GetCharacter().AddItemsLoaded(new EventHandler(OnCharacterItemsLoaded));
                ItemInventory.ShowNamedDialog(info);
                return;
            }
        }

        buy_cost[0] = 0;
        buy_cost[1] = 0;
        SetLabelSumma();
        ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), new EventHandler(OnSkillsRefresh));
        Transaction.IsTransaction = false;
    }

    void OnBuyAndUseErrorClosed(object sender, EventArgs e) {
        World.GetCharacter().RemoveItemsLoaded(new EventHandler(OnCharacterItemsLoaded));
    }

    void OnSkillsRefresh(object sender, EventArgs e) {
        if(this != null && m_SkillHandler != null)
            m_SkillHandler.ClusterCurrentSkills();
    }

    /// <summary>
    /// Ok on a new boost marks it pending, adds its cost to the tally and builds a transaction. The
    /// lists are built like in StartTransaction, with the boost appended to the merchant-to-hero
    /// list. Ok on an owned boost sends a use request. Cancel returns a new boost to the merchant,
    /// or puts an owned boost back in the bag when it is no longer there.
    /// </summary>
    bool OnItemUseDialogResult(object sender, EButton bt) {
        if(sender != null && sender is ItemEntry) {
            m_CurrentEntry = (ItemEntry)sender;
            if(bt == EButton.Ok) {
                m_CurrentEntry.Handler.item.PrimaryHolder = m_CurrentEntry.Handler.StartHolder;
                m_CurrentEntry.Handler.item.SecondaryHolder = m_CurrentEntry.Handler.CurrHolder;
                if(!m_CurrentEntry.IsUse) {
                    m_CurrentEntry.IsPending = true;
                    buy_cost[0] += m_CurrentEntry.Item.Cost[0];
                    buy_cost[1] += m_CurrentEntry.Item.Cost[1];
                    SetLabelSumma();
                    DropSwappedHeroItems();

                    // Every record for this boost is removed so it is not also sent as a plain
                    // hero move.
                    for(int i = m_HeroItems.Count - 1;i >= 0;i--) {
                        if(m_HeroItems[i].m_item == m_CurrentEntry.Item)
                            m_HeroItems.RemoveAt(i);
                    }

                    List<Item> merch_l_1 = GetBuyItems();
                    List<string> list_3 = new List<string>();
                    foreach(Item item in merch_l_1) {
                        list_3.Add(item.ToJsonWithAmount(0));
                    }
                    List<Item> merch_l_2 = GetSellItems();
                    List<string> sellitems = new List<string>();
                    foreach(Item item in merch_l_2) {
                        sellitems.Add(item.Uid);
                    }
                    List<string> heroitems = GetChangedItemsBagHero();
                    List<string> merch_l_4 = GetHeroChangedItems();
                    List<string> merch_l_3 = GetMerchantChangedItems();
                    merch_l_3.Add(m_CurrentEntry.Item.ToJsonWithAmount(0));

                    // This transaction sends its results to OnBoostTransactionResult and its
                    // completion to OnBoostTransactionDone, not to the handlers StartTransaction
                    // uses.
                    m_Transaction = new Transaction(list_3, sellitems, heroitems, merch_l_4, merch_l_3, new EventHandler(OnBoostTransactionResult), new EventHandler(OnBoostTransactionDone), new EventHandler(OnTransactionError));
                    m_Transaction.Start();
                } else {
                    List<Item> items = new List<Item>();
                    items.Add(m_CurrentEntry.Item);
                    Packet pkt = new UseItemsPacket(items);
                    ServerHandler.QueuePacketWithCallback(pkt, new EventHandler(OnUseItemDone));
                }
            } else if(!m_CurrentEntry.IsUse) {
                World.GetCharacter().AddBagItem(m_CurrentEntry.Item);
                PopHero(m_CurrentEntry.Handler);
                InitHeroItems();
                ItemBundle bundle = new ItemBundle();
                bundle.Callback = TransferKind.invalid;
                bundle.Handler = m_CurrentEntry.Handler;
                // AddMerch credits the boost's Cost back, because its start holder is the
                // merchant.
                AddMerch(bundle);
            } else {
                if(!World.GetCharacter().GetInventory().ContainsItem(m_CurrentEntry.Item)) {
                    int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                    int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, m_CurrentEntry.Item);
                    if(idItem != -1)
                        World.GetCharacter().GetInventory().PlaceItem(m_CurrentEntry.Item, ItemLocation.bag, idItem);
                }
                InitHeroItems();
            }
        }
        return true;
    }

    /// <summary>
    /// Error 12003 undoes the boost locally: refund when it had been placed, re-add to the bag when
    /// it never left the merchant, or a free bag slot for an unplaced special boost. Error 12015
    /// opens a named dialog. An EventHandler sender is invoked after an item reload; a null sender
    /// reloads items and adds the boost's cost to the tally.
    /// </summary>
    void OnBoostTransactionResult(object sender, EventArgs e) {
        if(this == null)
            return;

        if(sender != null) {
            if(sender is ServerErrorResponse) {
                #region Error packet
                ServerErrorResponse msg = (ServerErrorResponse)sender;

                if(World.UseDebugLog)
                    Debug.LogError("ServerWrapError code " + msg.ErrorCode);

                if(msg.ErrorCode == 12003) {
                    Item item = m_CurrentEntry.Item;
                    if(item.SecondaryHolder != ItemHolders.none && item.PrimaryHolder == ItemHolders.merchant) {
                        World.GetCharacter().SetGold(World.GetCharacter().GetGold() + item.Cost[0]);
                        World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() + item.Cost[1]);

                        buy_cost[0] += item.Cost[0];
                        buy_cost[1] += item.Cost[1];
                    }

                    if(item.SecondaryHolder == ItemHolders.merchant && item.PrimaryHolder == ItemHolders.merchant) {
                        World.Instance.Character.AddBagItem(item);
                    }

                    if(item.SecondaryHolder == ItemHolders.none && item.PrimaryHolder == ItemHolders.merchant
                        && item.Category == ECategory.special_boost && World.GetCharacter().GetInventory().ContainsItem(item) == false) {
                        int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                        int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, item);
                        if(idItem != -1)
                            World.GetCharacter().GetInventory().PlaceItem(item, ItemLocation.bag, idItem);
                    }
                    m_SkillHandler.ClusterCurrentSkills();
                    SetLabelSumma();
                    ItemInventory.ShowItemUnavailableDialog();
                    InitHeroItems();
                }

                if(msg.ErrorCode == 12015) {
                    ItemTitleInfo info = (ItemTitleInfo)msg.Data;
                    info.Mode = UseMode.buyanduse;
                    info.Callback = new EventHandler(OnErrorDialogClosed);

                    if(m_CurrentEntry != null) {
                        info.item = m_CurrentEntry.Item;
                    }
                    ItemInventory.ShowNamedDialog(info);
                }
                #endregion
            }

            if(sender is EventHandler) {
                ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), new EventHandler(OnItemsRefreshed));
                EventHandler ev = (EventHandler)sender;
                ev(null, null);
            }
        } else {
            ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), new EventHandler(OnItemsRefreshed));
            buy_cost[0] += m_CurrentEntry.Item.Cost[0];
            buy_cost[1] += m_CurrentEntry.Item.Cost[1];
            SetLabelSumma();
        }
    }

    /// <summary>
    /// Only a buy-and-use error info stored by OnTransactionError resets the tally and labels.
    /// Every close rebuilds the hero records.
    /// </summary>
    void OnErrorDialogClosed(object sender, EventArgs e) {
        if(m_ErrorInfo != null) {
            if(m_ErrorInfo.Mode == UseMode.buyanduse) {
                buy_cost[0] = 0;
                buy_cost[1] = 0;
                SetLabelSumma();
                HideEmptyLbl(false);
            }
            m_ErrorInfo = null;
        }

        InitHeroItems();
    }

    /// <summary>
    /// On success, a null sender, the item is taken out of the inventory at once. Hero records are
    /// rebuilt when the reload arrives and again when the character reports items loaded. Error
    /// 12015 needs data to show its dialog; error 12003 shows the unavailable dialog.
    /// </summary>
    void OnUseItemDone(object sender, EventArgs e) {
        if(this == null)
            return;

        if(sender != null) {
            if(sender is ServerErrorResponse) {
                ServerErrorResponse msg = (ServerErrorResponse)sender;
                if(msg.ErrorCode == 12015) {
                    if(msg.Data != null) {
                        ItemTitleInfo info = (ItemTitleInfo)msg.Data;
                        info.Mode = UseMode.use;
                        info.Callback = new EventHandler(OnErrorDialogClosed);
                        if(m_CurrentEntry != null) {
                            info.item = m_CurrentEntry.Item;
                        }
                        ItemInventory.ShowNamedDialog(info);
                    } else {
                        if(World.UseDebugLog)
                            Debug.Log("------- sw.Tag != nullsw.Tag != nullsw.Tag != nullsw.Tag != null");
                    }
                }

                if(msg.ErrorCode == 12003) {
                    ItemInventory.ShowItemUnavailableDialog();
                    InitHeroItems();
                }
            }
        } else {
            World.GetCharacter().GetInventory().DetachItem(m_CurrentEntry.Item);
            m_SkillHandler.ClusterCurrentSkills();
            SetLabelSumma();
            World.GetCharacter().AddItemsLoaded(new EventHandler(OnItemsLoadedAfterUse));
            ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), new EventHandler(OnItemsRefreshed));
        }
    }

    void OnItemsRefreshed(object sender, EventArgs e) {
        InitHeroItems();
        m_SkillHandler.ClusterCurrentSkills();
    }

    /// <summary>
    /// Unsubscribes before the destroyed check so the listener is removed even when the screen is
    /// gone.
    /// </summary>
    void OnItemsLoadedAfterUse(object sender, EventArgs e) {
        World.GetCharacter().RemoveItemsLoaded(new EventHandler(OnItemsLoadedAfterUse));
        if(this == null)
            return;

        InitHeroItems();
    }

    /// <summary>
    /// While a timer runs, the preview and skills are left alone because the hero inventory is
    /// hidden; the cost label is always refreshed.
    /// </summary>
    void RefreshHero() {
        if(!World.GetCharacter().IsAnyTimerRunning()) {
            visualLayerAndMapMediator.Refresh();
            m_SkillHandler.ClusterCurrentSkills();
        }
        SetLabelSumma();
    }

    /// <summary>
    /// Every instance overwrites the static collection m_UseMagicPotions and the IsActive flag. The
    /// leave-screen listener added here is removed in OnDestroy or before a confirmed transaction.
    /// </summary>
    void Awake() {
        IsActive = true;

        m_MerchantItems = new List<ValueItem>();
        m_HeroItems = new List<ValueItem>();
        
        m_AppliedPotions = new List<ValueItem>();
        m_BuyMagicPotions = new Dictionary<string, ValueItem>();
        m_UseMagicPotions = new Dictionary<string, ValueItem>();
        World.AddCanLeaveScreenListener(new ConditionCheck(CanLeaveScreen));
    }
	
    /// <summary>
    /// Needs Init to have run, because m_CharInfo is only assigned there. It subscribes to static
    /// events that OnDestroy unsubscribes, and creates buy_cost, which the cost handlers need.
    /// </summary>
    protected override void Start() {
        MarketBuyHandler.m_UpdateEvnts += OnMarketUpdated;
        BoostPanelHandler.m_UpdateBoost += OnBoostUpdate;

        World.GetCharacter().UpdateStatictics(null);
        base.Start();
        Merchant.AddListener(new EventHandler(OnMerchantItemsLoaded));

        World.UiRoot.BroadcastMessage("MerchantScreen", SendMessageOptions.DontRequireReceiver);

        buy_cost = new int[2];

        List<InventoryHandler> ls = new List<InventoryHandler>();
        ls.Add(m_Magic);
        ls.Add(m_Bag);
        // Only the magic and bag handlers are registered with the character inventory, magic
        // first.
        m_CharInfo.GetInventory().InventoryHandlers = ls;

        visualLayerAndMapMediator = new SpriteAnimationWrapper(World.Instance.Character, new Rect(11.15f, 28.25001f, 25f, 72.91666f), transform);

        // While a hero timer runs, the equipment inventory is hidden and an activity panel is
        // shown. OnHeroActivityDone restores both when the panel closes.
        if(World.GetCharacter().IsAnyTimerRunning()) {
            RootHeroInventory.gameObject.SetActiveRecursively(false);

            GameObject go = World.CreateDialog("GUIInterface/GUIHeroInActivityPanel", ScreenOptions.PopupWindow(), false);
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            Transform tr = go.transform.FindChild("panel");
            Vector3 pos = tr.localPosition;
            pos.y = -50;
            tr.localPosition = pos;

            HeroActivityPaneHandler.OnClose += OnHeroActivityDone;

            visualLayerAndMapMediator.ShowBusyPose();
        } else {
            visualLayerAndMapMediator.ShowIdlePose();
        }
        
        HideEmptyLbl(false);
        m_SkillHandler.ClusterCurrentSkills();
        World.ToggleTransition(false);
    }

    /// <summary>
    /// The sender is passed through to ReloadMerchantItems, which treats a non-null sender as the
    /// ItemCategory to reload.
    /// </summary>
    void OnMerchantItemsLoaded(object sender, EventArgs e) {
        if(this == null)
            return;

        ReloadMerchantItems(sender);
    }

    /// <summary>
    /// Unsubscribes before the destroyed check so the static OnClose event does not keep a
    /// reference to a dead screen.
    /// </summary>
    void OnHeroActivityDone(object sender, EventArgs e) {
        HeroActivityPaneHandler.OnClose -= OnHeroActivityDone;
        if(this == null)
            return;

        RootHeroInventory.gameObject.SetActiveRecursively(true);
        InitInventory();

        visualLayerAndMapMediator.Refresh();
    }

    void UpdateItemsByQuest() {
        if(this == null)
            return;

        RefreshAllItems(null, null);
    }

    /// <summary>
    /// True shows the four item detail labels and hides labelEmpty; false does the opposite.
    /// </summary>
    void HideEmptyLbl(bool _hide) {
        if(this == null)
            return;

        labelEmpty.enabled = !_hide;

        labelItemName.enabled = _hide;
        labelItemSkills.enabled = _hide;
        labelItemCost.enabled = _hide;
        labelItemDesc.enabled = _hide;
    }

    /// <summary>
    /// The slider appears only when the tab has a SlotGroupsHandler. The page buttons are enabled
    /// only when that handler reports more than one group.
    /// </summary>
    void OnMerchantTabClick(int id) {
        m_CurrentMerchantTab = id;

        NGUITools.SetActiveTransform(MerchantTabs, id);

        gameObject.BroadcastMessage("ClearSelected");
        HideEmptyLbl(false);

        bool bo = MerchantTabs[id].GetComponent<SlotGroupsHandler>() != null;
        slotGroupSlider.gameObject.SetActiveRecursively(bo);

        SetVisiblePageBtns(MerchantTabs[id].GetComponent<SlotGroupsHandler>() != null ? MerchantTabs[id].GetComponent<SlotGroupsHandler>().MaxCountGroups > 1 : false);

        if(MerchantTabs[id].GetComponent<SlotGroupsHandler>() != null) {
            MerchantTabs[id].GetComponent<SlotGroupsHandler>().SetSliderValues();
        }

        if(OnTabClick != null)
            OnTabClick(null, null);
    }

    /// <summary>
    /// Switching hero tabs also clears the selection and the detail labels.
    /// </summary>
    void OnHeroTabClick(int id) {
        NGUITools.SetActiveTransform(HeroTabs, id);

        gameObject.BroadcastMessage("ClearSelected");
        HideEmptyLbl(false);
    }
   
    /// <summary>
    /// Same tower path as OnDlgNotEnoughSlotsTower, blocked during the tutorial.
    /// </summary>
    void OnExpandClick() {
        if(World.GetCharacter().InTutorial == false) {
            GotoWithCheckTransactionMerchantEx(EScreenID.tower);
        }
    }

    /// <summary>
    /// Navigates to the stored screen and resets it, the same way OnSuccessCloseDone does.
    /// </summary>
    void OnVerifyUpSlotFailed() {
        World.GoToScreenWithData(mUpSlotScreenID, new ScreenState());
        mUpSlotScreenID = EScreenID.invalid;
    }

    /// <summary>
    /// The sender is the screen id passed as par by GotoWithCheckTransactionMerchantEx. No reverts
    /// and navigates at once. Yes navigates after the transaction completes. Back stays put.
    /// </summary>
    bool OnDlgNotEnoughSlotsConfirmTransation(object sender, EButton bt) {
        EScreenID screen = (EScreenID)sender;
        switch(bt) {
            case EButton.No:
                RevertTransaction();
                OnVerifyUpSlotFailed();
                break;
            case EButton.Yes:
                StartTransaction(new EventHandler(OnDlgNotEnoughSlotsConfirmTransationEx), null);
                break;
            case EButton.Back:
                break;
        }

        return true;
    }

    void OnDlgNotEnoughSlotsConfirmTransationEx(object sender, EventArgs e) {
        if(this == null)
            return;

        // The reload is queued with no callback, so navigation does not wait for the reply.
        RequestItems(null);
        OnVerifyUpSlotFailed();
    }

    /// <summary>
    /// No reverts and calls OnNewItems again, which now finds nothing pending and shows the offer.
    /// Yes runs the transaction first.
    /// </summary>
    bool OnNewItemsConfirmResult(object sender, EButton bt) {
        switch(bt) {
            case EButton.No:
                RevertTransaction();
                OnNewItems();
                break;
            case EButton.Yes:
                StartTransaction(new EventHandler(OnNewItemsTransactionDone), null);
                break;
            case EButton.Back:
                break;
        }
        return true;
    }

    /// <summary>
    /// The local lists and tally are cleared before OnNewItems, so its pending check passes and the
    /// offer opens.
    /// </summary>
    void OnNewItemsTransactionDone(object sender, EventArgs e) {
        if(this == null)
            return;

        m_MerchantItems.Clear();
        m_AppliedPotions.Clear();
        m_HeroItems.Clear();
        buy_cost[0] = 0;
        buy_cost[1] = 0;
        SetLabelSumma();
        OnNewItems();
    }

    /// <summary>
    /// Undoes every local move, then reloads items from the server. Hero records return to their
    /// start: re-equipped, put back in the bag, or, for merchant items, refunded and dropped. Magic
    /// potions from the merchant are removed from the inventory. Sold merchant items lose their
    /// SaleCost again and return to their start.
    /// </summary>
    internal void RevertTransaction() {
        World.GetCharacter().GetInventory().ClearHolder(ItemHolders.hero);

        // Runs backward because merchant-bought records are removed with RemoveAt inside the loop.
        for(int i = m_HeroItems.Count - 1;i >= 0;i--) {
            if(m_HeroItems[i].m_StartHolder == ItemHolders.hero) {
                ValueItem vi = m_HeroItems[i];
                vi.m_CurrentHolder = ItemHolders.hero;
                vi.m_item.SecondaryHolder = ItemHolders.hero;
                m_HeroItems[i] = vi;
                World.GetCharacter().PlaceItem(m_HeroItems[i].m_item, ItemLocation.equip, (int)m_HeroItems[i].m_item.PlaceHolder - 1);
            } else if(m_HeroItems[i].m_StartHolder == ItemHolders.none) {
                ValueItem vi = m_HeroItems[i];
                vi.m_CurrentHolder = ItemHolders.bag;
                vi.m_item.SecondaryHolder = ItemHolders.bag;
                m_HeroItems[i] = vi;
                int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, m_HeroItems[i].m_item);
                if(idItem != -1) {
                    World.GetCharacter().PlaceItem(m_HeroItems[i].m_item, ItemLocation.bag, idItem);
                }
            } else if(m_HeroItems[i].m_StartHolder == ItemHolders.merchant) {
                World.GetCharacter().AddBagItem(m_HeroItems[i].m_item);

                World.GetCharacter().SetGold(World.GetCharacter().GetGold() + m_HeroItems[i].m_item.Cost[0]);
                World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() + m_HeroItems[i].m_item.Cost[1]);

                m_HeroItems.RemoveAt(i);
            }
        }

        // Rebuilds the dictionary with only potions that did not come from the merchant, since
        // entries can't be removed while enumerating it.
        Dictionary<string, ValueItem> tempItems = new Dictionary<string, ValueItem>();
        foreach(KeyValuePair<string, ValueItem> kvp in m_BuyMagicPotions) {
            if(kvp.Value.m_StartHolder == ItemHolders.merchant) {
                World.GetCharacter().GetInventory().RemoveMagicPotion(kvp.Key);
            } else {
                tempItems.Add(kvp.Key, kvp.Value);
            }
        }
        m_BuyMagicPotions.Clear();
        m_BuyMagicPotions = tempItems;

        Dictionary<string, ValueItem> tempItems1 = new Dictionary<string, ValueItem>();
        bool isNotifyRestoreMagic = false;
        foreach(KeyValuePair<string, ValueItem> kvp in m_UseMagicPotions) {
            if(kvp.Value.m_item == null)
                continue;
            if(kvp.Value.m_StartHolder == ItemHolders.merchant) {
                World.GetCharacter().GetInventory().RemoveMagicPotion(kvp.Key);
                isNotifyRestoreMagic = true;
            } else {
                tempItems1.Add(kvp.Key, kvp.Value);
            }
        }
        m_UseMagicPotions.Clear();
        m_UseMagicPotions = tempItems1;

        if(isNotifyRestoreMagic) {
            m_BoostPanel.ReloadMagic();
        }

        m_HeroItems.Clear();

        for(int i = 0;i < m_MerchantItems.Count;i++) {
            if(m_MerchantItems[i].m_StartHolder == ItemHolders.hero) {
                World.GetCharacter().SetGold(World.GetCharacter().GetGold() - m_MerchantItems[i].m_item.SaleCost[0]);
                World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() - m_MerchantItems[i].m_item.SaleCost[1]);
                ValueItem vi = m_MerchantItems[i];
                vi.m_CurrentHolder = m_MerchantItems[i].m_StartHolder;
                m_MerchantItems[i] = vi;
                World.GetCharacter().PlaceItem(m_MerchantItems[i].m_item, ItemLocation.equip, (int)m_MerchantItems[i].m_item.PlaceHolder - 1);
            } else if(m_MerchantItems[i].m_StartHolder == ItemHolders.none) {
                // Sold bag items are placed in a free bag slot; when none is free, the SaleCost is
                // still taken back.
                World.GetCharacter().SetGold(World.GetCharacter().GetGold() - m_MerchantItems[i].m_item.SaleCost[0]);
                World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() - m_MerchantItems[i].m_item.SaleCost[1]);
                ValueItem vi = m_MerchantItems[i];
                vi.m_item.SecondaryHolder = ItemHolders.bag;
                int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, vi.m_item);
                if(idItem != -1) {
                    World.GetCharacter().PlaceItem(vi.m_item, ItemLocation.bag, idItem);
                }
            }
        }
        m_BuyMagicPotions.Clear();
        m_MerchantItems.Clear();
        m_AppliedPotions.Clear();

        buy_cost[0] = 0;
        buy_cost[1] = 0;
        SetLabelSumma();

        ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), new EventHandler(OnRevertItemsLoaded));
    }

    /// <summary>
    /// Also checks the preview, which OnDestroy may have deleted.
    /// </summary>
    void OnRevertItemsLoaded(object sender, EventArgs e) {
        if(this == null || visualLayerAndMapMediator == null)
            return;

        RefreshAllItems(null, null);
        visualLayerAndMapMediator.Refresh();
    }

    /// <summary>
    /// For each place holder, the first item taken off the hero (hero to none) is paired with the
    /// first item put on from the bag (none to hero, discounts excluded). When both exist, the
    /// taken-off record is removed. Example: swapping swords in the weapon slot drops the old
    /// sword's record, so it is not sent as its own hero-to-bag move.
    /// </summary>
    void DropSwappedHeroItems() {
        Dictionary<EPlaceHolder, ValueItem> m_itemToHero = new Dictionary<EPlaceHolder, ValueItem>();
        Dictionary<EPlaceHolder, Item> m_itemFromEq = new Dictionary<EPlaceHolder, Item>();

        for(int i = 0;i < m_HeroItems.Count;i++) {
            if(m_HeroItems[i].m_CurrentHolder == ItemHolders.none) {
                if(m_HeroItems[i].m_StartHolder == ItemHolders.hero) {
                    if(!m_itemToHero.ContainsKey(m_HeroItems[i].m_item.PlaceHolder)) {
                        m_itemToHero.Add(m_HeroItems[i].m_item.PlaceHolder, m_HeroItems[i]);
                    }
                }
            }

            if(m_HeroItems[i].m_CurrentHolder == ItemHolders.hero) {
                if(m_HeroItems[i].m_StartHolder == ItemHolders.none) {
                    if(m_HeroItems[i].m_item.PlaceHolder == EPlaceHolder.discounts)
                        continue;

                    if(!m_itemFromEq.ContainsKey(m_HeroItems[i].m_item.PlaceHolder)) {
                        m_itemFromEq.Add(m_HeroItems[i].m_item.PlaceHolder, m_HeroItems[i].m_item);
                    }
                }
            }
        }

        foreach(KeyValuePair<EPlaceHolder, ValueItem> kvp in m_itemToHero) {
            if(m_itemFromEq.ContainsKey(kvp.Key)) {
                m_HeroItems.Remove(kvp.Value);
            }
        }
    }

    /// <summary>
    /// Builds the five lists the Transaction sends: bought items as JSON, sold Uids, hero-to-bag
    /// Uids, bag-to-hero Uids, and merchant-to-hero JSON. exclude_from_buy removes only the first
    /// matching bought item, because it is set to null once matched.
    /// </summary>
    internal void StartTransaction(EventHandler done, Item exclude_from_buy) {
        DropSwappedHeroItems();
        List<Item> merch_l_1 = GetBuyItems();
        List<string> list_3 = new List<string>();
        foreach(var item in merch_l_1) {
            if(item == exclude_from_buy)
                exclude_from_buy = null;
            else
                list_3.Add(item.ToJsonWithAmount(0));
        }
        List<Item> merch_l_2 = GetSellItems();
        List<string> sellitems = new List<string>();
        foreach(var item in merch_l_2) {
            sellitems.Add(item.Uid);
        }
        List<string> heroitems = GetChangedItemsBagHero();
        List<string> merch_l_4 = GetHeroChangedItems();
        List<string> merch_l_3 = GetMerchantChangedItems();

        m_Transaction = new Transaction(list_3, sellitems, heroitems, merch_l_4, merch_l_3, new EventHandler(OnTransactionDone), done, new EventHandler(OnTransactionError));
        m_Transaction.Start();
    }

    /// <summary>
    /// Error 12003 gives the current boost the same local undo as OnBoostTransactionResult. It also
    /// adds the cost of an unplaced special boost that was not marked pending. Error 12015 stores
    /// the info for OnErrorDialogClosed. Error 12009 opens dialog 48 with no handler.
    /// </summary>
    void OnTransactionError(object sender, EventArgs e) {
        #region Error Packet
        if(this == null)
            return;

        if(sender != null && sender is ServerErrorResponse) {
            ServerErrorResponse msg = (ServerErrorResponse)sender;

            if(msg.ErrorCode == 12003) {
                if(m_CurrentEntry != null) {
                    Item item = m_CurrentEntry.Item;
                    if(item.SecondaryHolder != ItemHolders.none && item.PrimaryHolder == ItemHolders.merchant) {
                        World.GetCharacter().SetGold(World.GetCharacter().GetGold() + item.Cost[0]);
                        World.GetCharacter().SetExperience(World.GetCharacter().GetExperience() + item.Cost[1]);

                        buy_cost[0] += item.Cost[0];
                        buy_cost[1] += item.Cost[1];
                    }

                    if(item.SecondaryHolder == ItemHolders.merchant && item.PrimaryHolder == ItemHolders.merchant) {
                        World.Instance.Character.AddBagItem(item);
                    }

                    if(item.SecondaryHolder == ItemHolders.none && item.PrimaryHolder == ItemHolders.merchant && item.Category == ECategory.special_boost && World.GetCharacter().GetInventory().ContainsItem(item) == false && !m_CurrentEntry.IsPending) {
                        buy_cost[0] += item.Cost[0];
                        buy_cost[1] += item.Cost[1];
                    }
                }
                m_SkillHandler.ClusterCurrentSkills();
                SetLabelSumma();

                ItemInventory.ShowItemUnavailableDialog();
                InitHeroItems();
            }

            if(msg.ErrorCode == 12015) {
                m_ErrorInfo = (ItemTitleInfo)msg.Data;
                m_ErrorInfo.Mode = UseMode.buyanduse;
                m_ErrorInfo.Callback = new EventHandler(OnErrorDialogClosed);

                if(m_CurrentEntry != null) {
                    m_ErrorInfo.item = m_CurrentEntry.Item;
                }

                ItemInventory.ShowNamedDialog(m_ErrorInfo);
            }

            if(msg.ErrorCode == 12009) {
                Dlg.ShowDialogWindowNGUI(48);
            }
        }
        #endregion
    }

    /// <summary>
    /// Reloads player items; a null callback means the reply is ignored.
    /// </summary>
    void RequestItems(EventHandler ev) {
        if(this == null)
            return;

        Packet pkt = new PlayerItemsPacket();
        ServerHandler.QueuePacketWithCallback(pkt, ev);
    }

    /// <summary>
    /// The static transaction reference is cleared before the destroyed check so it is released
    /// even when the screen has closed.
    /// </summary>
    void OnBoostTransactionDone(object sender, EventArgs e) {
        m_Transaction = null;

        if(this == null)
            return;

        m_UseMagicPotions.Clear();
        m_BuyMagicPotions.Clear();
        HideEmptyLbl(false);

        if(sender != null && sender is EventHandler) {
            EventHandler ev = (EventHandler)sender;
            ev(null, null);
        }
    }

    /// <summary>
    /// Clears the magic-potion dictionaries and invokes the sender when it is an EventHandler. It
    /// then refreshes twice: once through the character's items-loaded listener and once through
    /// the packet callback; both reach RefreshAllItems.
    /// </summary>
    void OnTransactionDone(object sender, EventArgs e) {
        m_Transaction = null;
        if(this == null)
            return;

        m_UseMagicPotions.Clear();
        m_BuyMagicPotions.Clear();

        if(sender != null && sender is EventHandler) {
            EventHandler ev = (EventHandler)sender;
            ev(null, null);
        }

        PlayerItemsPacket pkt = new PlayerItemsPacket();
        World.GetCharacter().AddItemsLoaded(new EventHandler(OnCharacterItemsLoaded));
        ServerHandler.QueuePacketWithCallback(pkt, new EventHandler(OnRefreshItems));
    }

    /// <summary>
    /// Unsubscribes before the destroyed check, like OnItemsLoadedAfterUse.
    /// </summary>
    void OnCharacterItemsLoaded(object sender, EventArgs e) {
        World.GetCharacter().RemoveItemsLoaded(new EventHandler(OnCharacterItemsLoaded));

        if(this == null)
            return;

        OnRefreshItems(null, null);
    }

    void OnRefreshItems(object sender, EventArgs e) {
        if(this == null) {
            return;
        }
        RefreshAllItems(null, null);
    }

    /// <summary>
    /// Pending changes are settled through OnNewItemsConfirmResult before the new-stock offer is
    /// shown.
    /// </summary>
    void OnNewItems() {
        if(HasPendingChanges()) {
            ConfirmTransaction(new ButtonResultHandler(OnNewItemsConfirmResult), null);
        } else {
            ShowNewItemsOffer();
        }
    }

    /// <summary>
    /// True when gold and experience both reach the configured new-items price.
    /// </summary>
    bool CanAffordNewItems() {
        NewItemsPrice cp = (NewItemsPrice)PriceRegistry.GetPrice(ConfigKey.shop_new_items_price);
        return World.GetCharacter().GetGold() >= cp.cost_new_items[0] && World.GetCharacter().GetExperience() >= cp.cost_new_items[1];
    }

    void ShowNotEnoughCurrency() {
        Dlg.ShowDialogWindowNGUI(109);
    }

    /// <summary>
    /// Clears the transaction flag and the spinner because this may follow a finished transaction.
    /// The price text goes into dialog 70's "value" parameter.
    /// </summary>
    void ShowNewItemsOffer() {
        Transaction.IsTransaction = false;
        World.Instance.m_SpinnerHandler.SetState("TRANSACTION", false);
        NewItemsPrice cp = (NewItemsPrice)PriceRegistry.GetPrice(ConfigKey.shop_new_items_price);
        string cost = PriceFormatter.FormatCost(cp.cost_new_items);
        Dictionary<string, string> locParams = new Dictionary<string, string>();
        locParams.Add("value", cost + "[-]");
        Dlg.ShowDialogWindowNGUI(70, locParams, new ButtonResultHandler(OnMsgResultNewItems));
    }

    bool OnMsgResultNewItems(object sender, EButton btn) {
        switch(btn) {
            case EButton.Yes:
                NewItemsPrice cp = (NewItemsPrice)PriceRegistry.GetPrice(ConfigKey.shop_new_items_price);
                // Repeats the affordability check; failing it opens dialog 109 instead of sending
                // the regenerate request.
                if(World.GetCharacter().GetGold() >= cp.cost_new_items[0] && World.GetCharacter().GetExperience() >= cp.cost_new_items[1]) {
                    Packet pkt = new RegenerateMerchantPacket();
                    ServerHandler.QueuePacketWithCallback(pkt, new EventHandler(OnMerchantRegenerated));
                } else {
                    ShowNotEnoughCurrency();
                }
                break;
            case EButton.No:
                break;
        }
        return true;
    }

    /// <summary>
    /// Passes the reply to Merchant.OnItemsLoaded before rebuilding every merchant tab.
    /// </summary>
    void OnMerchantRegenerated(object sender, EventArgs e) {
        if(this == null)
            return;

        Merchant.OnItemsLoaded(sender, e);
        ReloadMerchantItems(null);
    }

    #region Init Items

    /// <summary>
    /// Must be called before Start, since it sets m_CharInfo. It fills every tab, selects the first
    /// merchant and hero tabs, and asks for the amulet category if it is missing.
    /// </summary>
    internal void Init() {
        World.SendHudState(HudMode.back);

        m_CharInfo = World.GetCharacter();

        RefreshAllItems(null, null);

        OnMerchantTabClick(0);
        OnHeroTabClick(0);
        Merchant.RequestCategoryIfMissing("amulet");
    }

    #endregion

    /// <summary>
    /// The boost goes into a free bag slot; hero records are rebuilt only when a slot was found.
    /// </summary>
    void ReturnBoostMerch(ItemEntry st) {
        int idMerchItem = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
        int idItem = World.GetCharacter().GetInventory().FindFreeSlot(idMerchItem, st.Item);
        if(idItem != -1) {
            World.GetCharacter().GetInventory().PlaceItem(st.Item, ItemLocation.bag, idItem);
            InitHeroItems();
        }
    }

    /// <summary>
    /// A null sender rebuilds all five merchant tabs. A category sender removes that category's
    /// records and refills only its tab. A category outside the five is removed and not refilled.
    /// </summary>
    void ReloadMerchantItems(object sender) {
        #region Merchant Items
        if(sender == null) {
            m_MerchantItems.Clear();

            Merchant.ApplyAllItemHolders();
            FillMerchantTab(MerchantTabs[0], ItemCategory.weapon);
            FillMerchantTab(MerchantTabs[1], ItemCategory.outfit);
            FillMerchantTab(MerchantTabs[2], ItemCategory.magic);
            FillMerchantTab(MerchantTabs[3], ItemCategory.boost);
            FillMerchantTab(MerchantTabs[4], ItemCategory.special_boost);
        } else {
            Merchant.ApplyAllItemHolders();

            ItemCategory tp = (ItemCategory)sender;
            for(int i = m_MerchantItems.Count - 1;i >= 0;i--) {
                if(tp == m_MerchantItems[i].m_item.ItemFilter)
                    m_MerchantItems.RemoveAt(i);
            }

            switch(tp) {
                case ItemCategory.weapon:
                    FillMerchantTab(MerchantTabs[0], ItemCategory.weapon);
                    break;
                case ItemCategory.outfit:
                    FillMerchantTab(MerchantTabs[1], ItemCategory.outfit);
                    break;
                case ItemCategory.magic:
                    FillMerchantTab(MerchantTabs[2], ItemCategory.magic);
                    break;
                case ItemCategory.boost:
                    FillMerchantTab(MerchantTabs[3], ItemCategory.boost);
                    break;
                case ItemCategory.special_boost:
                    FillMerchantTab(MerchantTabs[4], ItemCategory.special_boost);
                    break;
            }
        }
        #endregion

        World.UiRoot.BroadcastMessage("ClearSelected");
        HideEmptyLbl(false);
    }

    /// <summary>
    /// Rebuilds merchant tabs, hero slot locks, hero records and equipment. Equipment is skipped
    /// while a hero timer runs, because the inventory is hidden then.
    /// </summary>
    void RefreshAllItems(object sender, EventArgs e) {
        ReloadAllMerchantItems();

        FillHeroTab(HeroTabs[0], ItemHolders.bag);
        FillHeroTab(HeroTabs[1], ItemHolders.bag);

        if(World.GetCharacter().InTutorial) {
            NGUITools.SetActiveTransform(HeroTabs, 2);
        }

        InitHeroItems();
        if(!World.GetCharacter().IsAnyTimerRunning()) {
            InitInventory();
        }
    }

    void ReloadAllMerchantItems() {
        ReloadMerchantItems(null);
    }

    void InitHeroItems() {
        InitHeroItems(FilterFlags.all);
    }

    /// <summary>
    /// FilterFlags.all clears m_HeroItems; any other value keeps it and appends. Bag items are
    /// split by place holder into the weapon group (weapon, armor, helmet, shield, ingredient,
    /// essence) for hero tab 0, and everything else listed for tab 1. Place holders not listed are
    /// skipped.
    /// </summary>
    void InitHeroItems(FilterFlags st) {
        if(st == FilterFlags.all)
            m_HeroItems.Clear();
        m_AppliedPotions.Clear();

        List<Item> m_Items = m_CharInfo.GetInventory().GetItems(ItemLocation.bag, ItemHolders.bag);

        List<ValueItem> m_tmpWeaponItems = new List<ValueItem>();
        List<ValueItem> m_tmpOtherItems = new List<ValueItem>();

        foreach(Item item in m_Items) {

            ValueItem v_item = new ValueItem();
            v_item.m_item = item;
            v_item.m_CurrentHolder = item.SecondaryHolder;
            v_item.m_StartHolder = item.PrimaryHolder;

            switch(item.PlaceHolder) {
                case EPlaceHolder.amulet:
                    m_tmpOtherItems.Add(v_item);
                    break;
                case EPlaceHolder.ring:
                    m_tmpOtherItems.Add(v_item);
                    break;
                case EPlaceHolder.potions:
                    m_tmpOtherItems.Add(v_item);
                    break;
                case EPlaceHolder.boost:
                    m_tmpOtherItems.Add(v_item);
                    break;
                case EPlaceHolder.weapon:
                    m_tmpWeaponItems.Add(v_item);
                    break;
                case EPlaceHolder.armor:
                    m_tmpWeaponItems.Add(v_item);
                    break;
                case EPlaceHolder.helmet:
                    m_tmpWeaponItems.Add(v_item);
                    break;
                case EPlaceHolder.shield:
                    m_tmpWeaponItems.Add(v_item);
                    break;
                case EPlaceHolder.ingredient:
                    m_tmpWeaponItems.Add(v_item);
                    break;
                case EPlaceHolder.essence:
                    m_tmpWeaponItems.Add(v_item);
                    break;
                case EPlaceHolder.discounts:
                    m_tmpOtherItems.Add(v_item);
                    break;
            }
        }
        m_Items.Clear();

        m_HeroItems.AddRange(m_tmpWeaponItems);
        ItemInventory.InitHeroItems(HeroTabs[0], m_tmpWeaponItems);

        m_HeroItems.AddRange(m_tmpOtherItems);
        ItemInventory.InitHeroItems(HeroTabs[1], m_tmpOtherItems);
    }

    /// <summary>
    /// An inactive tab is switched on while its slots are filled, so the children can be found, and
    /// then set back to its old state. A category missing from Merchant.itemsByCategory leaves the
    /// tab unchanged.
    /// </summary>
    void FillMerchantTab(Transform trans, ItemCategory fltr) {
        if(this == null)
            return;
        bool ret = trans.gameObject.active;

        if(ret == false) {
            trans.gameObject.SetActiveRecursively(true);
        }

        if(Merchant.itemsByCategory.ContainsKey(fltr)) {
            List<Item> items = Merchant.itemsByCategory[fltr];

            List<ValueItem> vl_l = new List<ValueItem>();
            for(int i = 0;i < items.Count;i++) {
                if(items[i] == null)
                    continue;

                ValueItem v_item = new ValueItem();
                v_item.m_item = items[i];
                v_item.m_CurrentHolder = items[i].SecondaryHolder;
                v_item.m_StartHolder = items[i].PrimaryHolder;
                m_MerchantItems.Add(v_item);
                vl_l.Add(v_item);
            }

            if(vl_l != null)
                ItemInventory.FillSlots(trans, vl_l);
        }

        if(ret != trans.gameObject.active) {
            trans.gameObject.SetActiveRecursively(ret);
        }
    }

    /// <summary>
    /// Slots below the bag capacity are opened: one child label is destroyed and the status sprite
    /// made transparent. The rest are locked: gray, with a label of LocaleID 824 added unless one
    /// is already there. Example: capacity 8 with 12 slots opens the first 8 and locks the last 4.
    /// </summary>
    void FillHeroTab(Transform trans, ItemHolders fltr) {
        if(this == null)
            return;

        UIFont fnt = World.GetFontComponent();

        int idMerchItem = m_CharInfo.GetBagCapacity(fltr);

        bool ret = trans.gameObject.active;
        if(ret == false) {
            trans.gameObject.SetActiveRecursively(true);
        }

        SlotHandler[] sh_l = trans.GetComponentsInChildren<SlotHandler>();
        for (int i = 0; i < sh_l.Length; i++) {
            if (i < idMerchItem) {
                UILabel ul = sh_l[i].transform.GetComponentInChildren<UILabel>();
                if (ul != null) {
                    GameObject.Destroy(ul.gameObject);
                }

                sh_l[i].isExpanded = true;                
                sh_l[i].statusSprite.spriteName = "sl_white";
                sh_l[i].statusSprite.color = new Color(0, 0, 0, 0);
            } else {
                sh_l[i].isExpanded = false;
                if(sh_l[i].SlotSprite != null) {
                    sh_l[i].SlotSprite.color = Color.white;
                }
                sh_l[i].statusSprite.color = Color.gray;

                UILabel[] ls = sh_l[i].gameObject.GetComponentsInChildren<UILabel>();
                bool isCreateNewLbl = false;
                for(int j = 0;j < ls.Length;j++) {
                    if(ls[j].LocaleID == 824) {
                        isCreateNewLbl = true;
                    }
                }

                if(isCreateNewLbl == false) {
                    UILabel lbl = NGUITools.AddWidget<UILabel>(sh_l[i].gameObject);
                    lbl.font = fnt;
                    lbl.transform.localPosition = new Vector3(0, 0, -1f);
                    lbl.transform.localScale = new Vector3(14f, 14f, 1f);
                    lbl.LocaleID = 824;
                    lbl.lineWidth = 55;
                }
            }
        }

        if(ret != trans.gameObject.active) {
            trans.gameObject.SetActiveRecursively(ret);
        }
    }

    #region Hero items and inventory
    /// <summary>
    /// An item whose Uid is "0" is described with the first flag set. A non-empty description
    /// replaces the skills text, so only one of the two is shown.
    /// </summary>
    void ShowItemDescription(ItemHandler item) {
        if(this == null || item == null)
            return;

        bool isBtn = item.item.Uid == "0";

        Item.ItemTooltip acd = item.item.BuildDescriptionDefault(isBtn, false, false);
        labelItemName.text = acd.name;
        labelItemSkills.text = acd.skills;

        labelItemDesc.text = string.Empty;
        if(string.IsNullOrEmpty(acd.description) == false) {
            labelItemDesc.text = acd.description;
            labelItemSkills.text = string.Empty;
        }
        labelItemCost.text = acd.cost;

        HideEmptyLbl(true);
    }

    /// <summary>
    /// Clears the hero slots for place holder values 1 through 6, the same values that map to equip
    /// indexes 0 to 5 elsewhere.
    /// </summary>
    void UnEquipAll() {
        for(int i = 1;i < 7;i++) {
            SlotHandler sh = RootHeroInventory.FindSlotHandler((EPlaceHolder)i);
            if(sh == null)
                continue;

            ItemInventory.ClearSlot(sh.transform);
        }
    }

    /// <summary>
    /// Appends a record for each character item without clearing m_HeroItems first. Callers such as
    /// RefreshAllItems run InitHeroItems before it. Items with no matching hero slot are recorded
    /// but not shown.
    /// </summary>
    void InitInventory() {
        UnEquipAll();

        List<Item> items = m_CharInfo.GetBagItems();

        foreach(Item it in items) {
            if(it == null)
                continue;

            ValueItem ei = new ValueItem();
            ei.m_item = it;
            ei.m_CurrentHolder = it.SecondaryHolder;
            ei.m_StartHolder = it.PrimaryHolder;

            m_HeroItems.Add(ei);

            SlotHandler ish = RootHeroInventory.FindSlotHandler(it.PlaceHolder);
            if(ish == null)
                continue;
            ItemInventory.SetSlotItem(ish, ei);
        }
    }
    #endregion

    /// <summary>
    /// Equip change event
    /// </summary>
    /// <param name="ei"></param>
    void EquipIsChanged(ItemHandlerPair ei) {
        #region EquipChanged: For Select Items Update
        if(m_EquipChanged != null)
            m_EquipChanged(null, null);
        #endregion

        if (World.UseDebugLog) {
            Debug.LogWarning("EquipIsChanged");
        }

        if(ei.m_takeOff == null && ei.m_takeOn == null)
            return;

        bool isSelectHero = false;

        if(ei.m_takeOff == null && ei.m_takeOn != null) {
            if (World.UseDebugLog) {
                Debug.LogWarning("EquipIsChanged 1 ");
            }
            isSelectHero = !(Item.IsRing(ei.m_takeOn.item) || Item.IsPotion(ei.m_takeOn.item));
            World.GetCharacter().RemoveItem(ei.m_takeOn.item);
        } else if(ei.m_takeOff != null && ei.m_takeOn == null) {
            if (World.UseDebugLog) {
                Debug.LogWarning("EquipIsChanged 2");
            }
            m_CharInfo.AddBagItem(ei.m_takeOff.item);
        } else if(ei.m_takeOff != null && ei.m_takeOn != null) {
            isSelectHero = true;
            if (World.UseDebugLog) {
                Debug.LogWarning("EquipIsChanged 3");
            }
            m_CharInfo.AddBagItem(ei.m_takeOff.item);
            World.GetCharacter().RemoveItem(ei.m_takeOn.item);
        }
        m_SkillHandler.ClusterCurrentSkills();
        if(isSelectHero) {
            visualLayerAndMapMediator.Refresh();
        }
    }

    /// <summary>
    /// Refreshes the cost label; the item cast from the sender is not used further.
    /// </summary>
    void ResetCostNotEnoughtSlots(object sender) {
        Item item = (Item)sender;

        SetLabelSumma();
    }

    /// <summary>
    /// When no character exists it returns right after clearing IsActive, so none of the other
    /// cleanup runs. Otherwise it undoes the static subscriptions, transaction flag, spinner, leave
    /// listener, preview, camera and merchant listener set up during the screen's life.
    /// </summary>
    void OnDestroy() {
        IsActive = false;
        if(World.GetCharacter() == null)
            return;

        World.GetCharacter().GetInventory().m_TempDiscount = null;

        MarketBuyHandler.m_UpdateEvnts -= OnMarketUpdated;
        BoostPanelHandler.m_UpdateBoost -= OnBoostUpdate;
        HeroActivityPaneHandler.OnClose -= OnHeroActivityDone;

        Transaction.IsTransaction = false;
        if(World.Instance != null && World.Instance.m_SpinnerHandler != null)
            World.Instance.m_SpinnerHandler.SetState("TRANSACTION", false);

        World.RemoveCanLeaveScreenListener(new ConditionCheck(CanLeaveScreen));

        if(visualLayerAndMapMediator != null && Camera.mainCamera != null) {
            Camera.mainCamera.SendMessage("ResetCamera2D");
            visualLayerAndMapMediator.Delete();
            SpriteAnimationUtility.ClearCache();
        }

        Merchant.RemoveListener(new EventHandler(OnMerchantItemsLoaded));

        if(World.GetCharacter() != null) {
            UIDisableObject ud = gameObject.GetComponent<UIDisableObject>();
            ud.DisableElements(false);
        }
    }

    void OnMarketUpdated(object sender, EventArgs e) {
        InitHeroItems();
    }

    /// <summary>
    /// Hands the live use-magic dictionary to the store, so later changes here are visible there.
    /// </summary>
    void OnBoostUpdate(object sender, EventArgs e) {
        MagicItemStore ki = (MagicItemStore)sender;
        ki.m_Magic = m_UseMagicPotions;
    }

    /// <summary>
    /// An open confirm dialog is treated as a decline: moves are reverted and leaving is allowed.
    /// Otherwise pending changes open the exit confirm and leaving is blocked until it resolves.
    /// </summary>
    bool CanLeaveScreen() {
        GameObject go = GameObject.Find(ScreenOptions.DialogWindow());
        if(go != null) {
            RevertTransaction();
            Destroy(go);
            return true;
        }

        if(HasPendingChanges()) {
            ConfirmTransaction(new ButtonResultHandler(ConfirmExitMerchant), null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only merchant tabs 0 and 1 are paged; this button moves their slot groups with MoveLeft.
    /// </summary>
    void OnNextPageClick() {
        if (m_CurrentMerchantTab > 1)
            return;
        MerchantTabs[m_CurrentMerchantTab].GetComponent<SlotGroupsHandler>().MoveLeft();
    }

    /// <summary>
    /// Counterpart of OnNextPageClick, calling MoveRight on the same two tabs.
    /// </summary>
    void OnPrevPageClick() {
        if (m_CurrentMerchantTab > 1)
            return;
        MerchantTabs[m_CurrentMerchantTab].GetComponent<SlotGroupsHandler>().MoveRight();
    }

    private void SetVisiblePageBtns(bool _enable) {
        buttonPagePrev.GetComponent<UIButton>().isEnabled = _enable;
        buttonPageNext.GetComponent<UIButton>().isEnabled = _enable;        
    }
}
