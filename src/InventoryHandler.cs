/*
 * Routes a dragged item dropped on one inventory panel (hero equipment, bag or merchant), based on
 * this panel's holder kind and the item's current holder. TryReceiveItem is the entry point. It
 * forwards items of a type this panel does not accept to a sibling panel under RootHolder.
 * Otherwise it tries the given slot, or every child slot in turn, through CheckItemSend.
 * CheckItemSend picks an _AcceptItem… routine for the (target, source) pair. Each routine returns
 * a TransitionResult: fail aborts the drop, success means the item was consumed or destroyed, and
 * next lets CheckItemSend reparent the item into the slot and clear or restore its old slot.
 * Inventory data changes go through World's character, parent panels are told through
 * SendMessageUpwards messages such as AddHero, PopHero, AddMerch and EquipIsChanged, and refused
 * moves open dialogs through Dlg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryHandler : MonoBehaviour
{
    #region properties and public variables

    internal bool isReady = true;

    /// <summary>
    /// Placeholder types this panel accepts. TryReceiveItem checks the dropped item's itemType
    /// against it, and _AcceptItemFromMerchantToHero uses it on the character's other handlers to
    /// find one that takes the item's PlaceHolder.
    /// </summary>
    [SerializeField]
    internal List<EPlaceHolder> ReciveEquipTypes;

    /// <summary>
    /// Which side this panel stands for. CheckItemSend branches on it, and FindEmptySlot passes it
    /// to GetBagCapacity. With the default invalid, none of CheckItemSend's branches match, so the
    /// item goes straight to the reparenting tail.
    /// </summary>
    public ItemHolders mItemHolder = ItemHolders.invalid;

    /// <summary>
    /// Group of sibling panels. When it is set, an item whose type this panel does not accept is
    /// forwarded to the first sibling that accepts it. When it is null, the type check is skipped
    /// entirely.
    /// </summary>
    public RootInventoryHandler RootHolder;
    /// <summary>
    /// Tab that TabButtonOn presses so the panel taking an item comes to the front.
    /// </summary>
    public UITabButton mTabButton;

    /// <summary>
    /// Slot list in index order. FindEmptySlot scans its first capacity entries by position, so the
    /// order of the array decides which free slot gets used first.
    /// </summary>
    [SerializeField]
    public SlotHandler[] inventorySlots = new SlotHandler[0];

    #endregion //properties and public variables
    #region SystemMessages, Init, Destroy

    /// <summary>
    /// Fills the slot array once from child SlotHandlers if the Inspector left it empty. Slots
    /// added as children later are not picked up, because GetInventorySlots then returns this
    /// non-empty array.
    /// </summary>
    void Awake()
    {
        if(inventorySlots.Length == 0)
        {
            this.inventorySlots = this.GetInventorySlots();
        }
    }

    #endregion //SystemMessages, Init, Destroy
    #region Methods

    /// <summary>
    /// Copies each slot item's CurrHolder into its Item's SecondaryHolder, so the data records
    /// match the views before __SwapSlots exchanges them. Both slots must hold an item.
    /// </summary>
    private void _SwapPrefabbBetweenSlots(SlotHandler sl_1, SlotHandler sl_2)
    {
        sl_1.SlotItem.item.SecondaryHolder = sl_1.SlotItem.CurrHolder;
        sl_2.SlotItem.item.SecondaryHolder = sl_2.SlotItem.CurrHolder;
    }
    /// <summary>
    /// Exchanges the items of two occupied slots. sl_2 receives item_1's own object. sl_1 receives
    /// a fresh clone of item_2's object carrying item_2's Item, and item_2's object is destroyed.
    /// After the swap the current holder follows the slot while the start holder follows the item.
    /// </summary>
    private void __SwapSlots(SlotHandler sl_1, SlotHandler sl_2)
    {
        _SwapPrefabbBetweenSlots(sl_1, sl_2);

        ItemHandler item_1 = sl_1.SlotItem;
        ItemHandler item_2 = sl_2.SlotItem;
        // Holders are read before any slot is reassigned, because the code below replaces the slot
        // items these values come from.
        ItemHolders ht_1 = item_1.CurrHolder;
        ItemHolders ht_2 = item_2.CurrHolder;

        ItemHolders sht_1 = item_1.StartHolder;
        ItemHolders sht_2 = item_2.StartHolder;

        // The original parents point at the destination slots, so a later return-to-origin lands
        // in the new slot.
        item_1.originalParent = sl_2.transform;
        item_2.originalParent = sl_1.transform;

        // The clone's name is copied so the new object does not carry Unity's "(Clone)" suffix.
        var prefab = (GameObject)Instantiate(item_2.gameObject);
        prefab.name = item_2.gameObject.name;

        sl_1.SlotItem = prefab.GetComponent<ItemHandler>();

        // The Item reference is set explicitly on the clone's handler.
        sl_1.SlotItem.item = item_2.item;
        // Unity destroys the object only at the end of the frame, so item_2 can still be
        // referenced below.
        Destroy(item_2.gameObject);

        sl_2.SlotItem = item_1;
        item_2.RebuildTexture(false);

        // сменим родителей - ручками))
        sl_1.SlotItem.gameObject.transform.parent = sl_1.transform;
        sl_1.SlotItem.gameObject.transform.localScale = Vector3.one;
        sl_1.SlotItem.gameObject.transform.localPosition = new Vector3(0, 0, -1f);

        sl_2.SlotItem.gameObject.transform.parent = sl_2.transform;
        sl_2.SlotItem.gameObject.transform.localScale = Vector3.one;
        sl_2.SlotItem.gameObject.transform.localPosition = new Vector3(0, 0, -1f);

        // The item now in sl_2 (originally item_1) takes ht_2, the current holder of sl_2's
        // previous item, and keeps its own start holder sht_1. Example: a hero item swapped with a
        // bag item ends in the bag slot with CurrHolder bag but StartHolder hero.
        Item _item = sl_2.SlotItem.item;
        ItemHolders _holderGear = ht_2;

        sl_2.SlotItem.CurrHolder = _holderGear;
        _item.SecondaryHolder = _holderGear;

        Item _it_1 = sl_2.SlotItem.item;
        _holderGear = sht_1;

        sl_2.SlotItem.StartHolder = _holderGear;
        _it_1.PrimaryHolder = _holderGear;

        // The clone in sl_1 mirrors the same rule: it takes sl_1's current holder ht_1 and keeps
        // item_2's start holder sht_2.
        Item _it_2 = sl_1.SlotItem.item;
        _holderGear = ht_1;

        sl_1.SlotItem.CurrHolder = _holderGear;
        _it_2.SecondaryHolder = _holderGear;

        Item _it_3 = sl_1.SlotItem.item;
        _holderGear = sht_2;

        sl_1.SlotItem.StartHolder = _holderGear;
        _it_3.PrimaryHolder = _holderGear;
    }

    /// <summary>
    /// Entry point for a drop. A null _slot means "pick any slot here"; forwarded items always use
    /// that mode. It returns true when the item was placed, sold or consumed.
    /// </summary>
    internal bool TryReceiveItem(ItemHandler _item, SlotHandler _slot)
    {
        // Type routing applies only when the panel belongs to a group.
        if (RootHolder != null) // если у меня->не пустая группа ссылок индикаци
        {
            if (!ReciveEquipTypes.Contains(_item.itemType)) // проверка на правильный тип снаряжения для текущего слота
            {
                // With no sibling list, an item of a foreign type is refused.
                if (RootHolder.InventoryHandlerList == null) return false;
                foreach (var x in RootHolder.InventoryHandlerList)
                {
                    if (x.ReciveEquipTypes.Contains(_item.itemType))
                    {
                        // The first sibling that accepts the type is brought to the front and
                        // retried with a null slot. That sibling accepts the type, so this
                        // recursion ends after one level.
                        x.TabButtonOn();
                        return x.TryReceiveItem(_item, null);
                    }
                }
                return false; //слот не найден во всех слотах инвентаря-> отмена драг-н-дроп
            }
        }

        // With no target slot, child slots are tried in order and the first one that accepts wins.
        // Note that this reads the children directly, not inventorySlots.
        if (_slot == null)
        {
            var slots = transform.GetComponentsInChildren<SlotHandler>();
            for (int i = 0; i < slots.Length; i++)
            {
                bool isUsed = CheckItemSend(slots[i], _item);
                if (isUsed)
                {
                    return true;
                }
            }

            // If no slot accepted the item and this is the merchant panel, hero or bag items are
            // sold outright and their objects destroyed. Clearing _item only affects the local
            // variable.
            if (mItemHolder == ItemHolders.merchant)
            {
                if (_item.CurrHolder == ItemHolders.hero || _item.CurrHolder == ItemHolders.bag)
                {
                    SellItemToMerchant(_item);
                    Destroy(_item.gameObject);
                    _item = null;
                    return true;
                }
            }
        }
        
        // A null slot reaching here means nothing accepted the item, so the result is false.
        return _slot != null && CheckItemSend(_slot, _item);
    }

    /// <summary>
    /// Removes the item from the hero side first (PopHero), then adds it to the merchant as a
    /// bundle with Callback invalid, and finally updates the item's holders through
    /// AcceptItemToMerchant.
    /// </summary>
    private void SellItemToMerchant(ItemHandler _item)
    {
        ItemBundle it = new ItemBundle();
        it.Callback = TransferKind.invalid;
        it.Handler = _item;

        gameObject.SendMessageUpwards("PopHero", _item);
        gameObject.SendMessageUpwards("AddMerch", it);
        AcceptItemToMerchant(_item, mItemHolder);
    }
    
    /// <summary>
    /// Returns the serialized array when it has entries, otherwise queries the children again on
    /// every call, with no caching.
    /// </summary>
    internal SlotHandler[] GetInventorySlots()
    {
        var usedSlots = new SlotHandler[0];
        if (inventorySlots.Length > 0)
        {
            usedSlots = inventorySlots;
        }
        else
        {
            usedSlots = transform.GetComponentsInChildren<SlotHandler>();
        }
        return usedSlots;
    }

    /// <summary>
    /// Returns the first empty slot among the first N slots, where N is the character's capacity
    /// for this holder, or null if there is none. If there are fewer slots than the capacity,
    /// nothing is scanned. Example: capacity 8 with 10 slots scans indexes 0–7, while capacity 12
    /// with 10 slots returns null even if some slots are empty. A capacity of 0 also yields null.
    /// </summary>
    internal SlotHandler FindEmptySlot()
    {
        SlotHandler newSp = null;
        var mySlots = GetInventorySlots();
        int count = World.Instance.Character.GetBagCapacity(mItemHolder);

        if (World.UseDebugLog) UnityEngine.Debug.Log("slotsCount---- " + count + " " + mySlots.Length + " " + mItemHolder);

        if (mySlots.Length >= count)
        {
            //бегу по всем слотам
            for (int i = 0; i < count; i++)
            {
                //если слот не занят
                if (mySlots[i].SlotItem == null)
                {
                    newSp = mySlots[i];
                    break;
                }
            }
        }
        return newSp;
    }

    /// <summary>
    /// Used for a hero-to-hero drop: it only tells parents AddHero and lets CheckItemSend continue.
    /// </summary>
    private TransitionResult _AcceptItemToMerchant(ItemHandler _item)
    {
        //перемещаем
        gameObject.SendMessageUpwards("AddHero", _item);
        return TransitionResult.next;
    }

    /// <summary>
    /// от героя в сумку
    /// </summary>
    /// <param name="_item"> сам объект </param>
    /// <param name="slot">слот в который возвращаться, если ни куда не попали</param>
    /// <returns></returns>
    private TransitionResult _AcceptItemTavernHero(ItemHandler _item, ref SlotHandler slot)
    {
        // From here on slot is non-null, so the occupied-slot branch below runs only when the
        // target already holds an item.
        if (slot == null) return TransitionResult.fail;
        // Открытие окна об апгрейде  слотов героя.
        if (!slot.isExpanded)
        {
            Dlg.ShowDialogWindowNGUI(EWindowID.ExpandWindow, ExpandWindowCallBack);
            return TransitionResult.fail;
        }

        // Decides whether the item is written into the bag data at the end. It is cleared when the
        // bag is full, unless a swap happens.
        bool needMerch = true;
        //если мы попали в слот, уже занятый предметом -> ищем новый пустой слот под этот предмет
        if (slot == null || ((slot != null) && (slot.SlotItem != null)))
        {
            // With no empty bag slot, this scans bag slots up to capacity for an item with the
            // same PlaceHolder that can be equipped, and swaps it onto the hero in exchange.
            var _slot = FindEmptySlot();
            if (_slot == null)
            {
                needMerch = false;
                var slots = GetInventorySlots();
                int count = World.Instance.Character.GetBagCapacity(mItemHolder);
                bool dlg = false;
                bool no_clist = false;
                // The loop reuses slot (a ref parameter), so the caller sees the last slot
                // inspected. An empty slot within capacity aborts with fail. A PlaceHolder
                // mismatch sets no_clist and continues. A level restriction sets dlg and
                // continues.
                for (int i = 0; i < count; i++)
                {
                    if (i < slots.Length)
                    {
                        slot = slots[i];
                        if (slot.SlotItem != null && slot.SlotItem.item != null)
                        {
                            if (slot.SlotItem.item.PlaceHolder == _item.item.PlaceHolder)
                            {
                                var res = World.Instance.Character.GetEquipState(slot.SlotItem.item);
                                if (res == EEquipState.possible)
                                {
                                    needMerch = true;
                                    // The slot the dragged item came from, which is a hero slot in
                                    // this routine.
                                    var _oldSlot = _item.originalParent.GetComponent<SlotHandler>();
                                    // Both items are popped from the hero side before the swap so
                                    // the parents can re-add them afterwards.
                                    gameObject.SendMessageUpwards("PopHero", slot.SlotItem);
                                    gameObject.SendMessageUpwards("PopHero", _oldSlot.SlotItem);
                                    __SwapSlots(_oldSlot, slot);
                                    
                                    ItemHandlerPair pp = new ItemHandlerPair();
                                    // After __SwapSlots(_oldSlot, slot), slot holds the dragged
                                    // item being taken off, and _oldSlot holds a clone of the bag
                                    // item being put on.
                                    pp.m_takeOff = slot.SlotItem;
                                    pp.m_takeOn = _oldSlot.SlotItem;
                                    gameObject.SendMessageUpwards("AddHero", _oldSlot.SlotItem);
                                    gameObject.SendMessageUpwards("AddHero", _item);
                                    gameObject.SendMessageUpwards("EquipIsChanged", pp);
                                    
                                    // The bag capacity bounds the search in the inventory data.
                                    // FindFreeSlot returns -1 when no index is free, and then
                                    // nothing is placed.
                                    int sec_dir_index = World.GetCharacter().GetBagCapacity(ItemHolders.bag);

                                    int free_item = World.GetCharacter().GetInventory().FindFreeSlot(sec_dir_index, slot.SlotItem.item);
                                    if (free_item != -1)
                                    {
                                        World.GetCharacter().GetInventory().PlaceItem(slot.SlotItem.item, ItemLocation.bag, free_item);
                                    }

                                    dlg = false;
                                    no_clist = false;
                                    return TransitionResult.next;
                                }
                                else if (res == EEquipState.req_level)
                                {
                                    dlg = true;
                                }
                                else if (res == EEquipState.placeholder)
                                {
                                    no_clist = true;
                                    return TransitionResult.fail;
                                }
                            }
                            else
                            {
                                no_clist = true;
                                continue;
                            }
                        }
                        else return TransitionResult.fail;
                    }
                }
                // After the loop, a level restriction wins over a type mismatch when choosing
                // which outcome to show.
                if (dlg)
                {
                    Dlg.ShowDialogWindowNGUI(EWindowID.ItemPlayerLevelRestrict);
                    return TransitionResult.fail;
                }
                else if (no_clist)
                {
                    // On a mismatch the dragged item is written back into the equip data at index
                    // PlaceHolder minus one before the expand dialog opens. For example, a
                    // PlaceHolder with numeric value 3 goes to equip index 2.
                    World.GetCharacter().GetInventory().PlaceItem(_item.item, ItemLocation.equip, (int)_item.item.PlaceHolder - 1);
                    gameObject.SendMessageUpwards("AddHero", _item);
                    Dlg.ShowDialogWindowNGUI(EWindowID.ExpandWindow);
                    return TransitionResult.fail;
                }
            }
            // slot takes FindEmptySlot's result, which is null when the full-bag loop ended
            // without deciding.
            slot = _slot;
        }
        //перемещаем
        if (needMerch)
        {
            int sec_dir_index = World.GetCharacter().GetBagCapacity(ItemHolders.bag);

            int free_item = World.GetCharacter().GetInventory().FindFreeSlot(sec_dir_index, _item.item);
            if (free_item != -1)
            {
                World.GetCharacter().PlaceItem(_item.item, ItemLocation.bag, free_item);
            }
        }
        // The holders are set to bag on every path that reaches here.
        _item.CurrHolder = ItemHolders.bag;
        _item.item.SecondaryHolder = ItemHolders.bag;

        gameObject.SendMessageUpwards("AddHero", _item);
        return TransitionResult.next;
    }

    /// <summary>
    /// Callback for the magic discount dialog. Ok applies the discount to the hero and destroys the
    /// dragged object. Any other button puts the item back into the first free bag index if the
    /// inventory data no longer contains it. It returns true for every button.
    /// </summary>
    internal bool OnDiscountDialogButton(object par, EButton bt)
    {
        if (bt == EButton.Ok)
        {
            // The dialog's Context is the ItemHolder wrapper set in _AcceptItemFromBagToHero.
            if (par != null && par is ItemHolder)
            {
                var disc_it = (ItemHolder)par;
                disc_it.Handler.CurrHolder = ItemHolders.hero;
                gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
                gameObject.SendMessageUpwards("AddHeroMagicDiscount", disc_it.Handler);
                Destroy(disc_it.Handler.gameObject);//скрываем, т.к. может его нажать ещё раз, а функционал уже его использует
            }
        }
        else
        {
            if (par != null && par is ItemHolder)
            {
                var disc_it = (ItemHolder)par;
                if (!World.GetCharacter().GetInventory().ContainsItem(disc_it.Handler.item))
                {
                    int index = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
                    int free_item = World.GetCharacter().GetInventory().FindFreeSlot(index, disc_it.Handler.item);
                    if (free_item != -1)
                    {
                        World.GetCharacter().GetInventory().PlaceItem(disc_it.Handler.item, ItemLocation.bag, free_item);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// из сумки к герою
    /// </summary>
    /// <param name="_item"> сам объект </param>
    /// <param name="slot">слот в который возвращаться, если ни куда не попали</param>
    /// <returns></returns>
    private TransitionResult _AcceptItemFromBagToHero(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog) UnityEngine.Debug.Log("-------------- FromBagToHero FromBagToHero  " + _item.CurrHolder + " " + _item.StartHolder + " " + _item.item.PlaceHolder);
        //если в слот героя пытаемся положить некоторые виды предметов
        EEquipState res = World.Instance.Character.GetEquipState(_item.item);
        switch (res)
        {
            case EEquipState.possible:
                // A discount is never placed directly. Both handled statuses open a confirmation
                // dialog and return fail, and the discount is applied later by the dialog
                // callback. Any other status falls through to the checks below.
                if (_item.item.PlaceHolder == EPlaceHolder.discounts)
                {
                    ExistStatus _state = World.GetCharacter().GetInventory().GetDiscountStatus(_item.item.Key);
                    if (_state == ExistStatus.possible)
                    {
                        ItemHolder cit_ = new ItemHolder(_item);

                        var ss = Dlg.GetWndParams(EWindowID.AcceptMagicDiscount, OnDiscountDialogButton);
                        ss.Values = new Dictionary<string, object>();
                        ss.Values.Add("name", _item.item.TitleText);
                        ss.Context = cit_;
                        Dlg.ShowDialogWindowNGUI(ss);

                        return TransitionResult.fail;
                    }
                    else if (_state == ExistStatus.exist)
                    {
                        // When a discount already exists, the overwrite dialog names the active
                        // discount, and m_TempDiscount's title takes precedence over it when
                        // present.
                        WrapWndParams ss = Dlg.GetWndParams(EWindowID.ComposeMagicalDiscountConfirm, ConfirmOverriteCallback);
                        ItemHolder cit_ = new ItemHolder(_item);
                        ss.Values = new Dictionary<string, object>();
                        Item _cit_discount_ = World.GetCharacter().GetInventory().GetActiveDiscount();
                        if (_cit_discount_ != null)
                        {
                            ss.Values.Add("name", _cit_discount_.TitleText);
                        }
                        if (World.GetCharacter().GetInventory().m_TempDiscount != null)
                        {
                            if (!ss.Values.ContainsKey("name"))
                            {
                                ss.Values.Add("name", World.GetCharacter().GetInventory().m_TempDiscount.TitleText);
                            }
                            else
                            {
                                ss.Values["name"] = World.GetCharacter().GetInventory().m_TempDiscount.TitleText;
                            }
                        }
                        ss.Context = cit_;
                        Dlg.ShowDialogWindowNGUI(ss);
                        return TransitionResult.fail;
                    }
                }
                //если в слот героя пытаемся положить магические вещи -> уведомляем о том, что такой тип эффекта уже добавлен
                if (_item.item.PlaceHolder == EPlaceHolder.potions)
                {
                    // For items that pass IsPotion, the dialog shows if the effect is already
                    // active in the inventory or is listed in MerchantHandler.m_UseMagicPotions.
                    if (Item.IsPotion(_item.item))
                    {
                        if (World.GetCharacter().GetInventory().HasPotionEffect(_item.item.Key))
                        {
                            ItemInventory.ShowEffectActiveDialog();
                            return TransitionResult.fail;
                        }
                        else if(MerchantHandler.m_UseMagicPotions != null && MerchantHandler.m_UseMagicPotions.ContainsKey(_item.item.Key))
                        {
                            ItemInventory.ShowEffectActiveDialog();
                            return TransitionResult.fail;
                        }
                        _item.CurrHolder = ItemHolders.hero;

                        gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);

                        gameObject.SendMessageUpwards("AddHeroMagicPotions", _item);
                        Destroy(_item.gameObject);
                        return TransitionResult.success;
                    }
                    else
                    {
                        // Other potions are refused while life equals max life. The character null
                        // check only guards this comparison.
                        if (World.GetCharacter() != null && World.GetCharacter().GetLife() == World.GetCharacter().GetMaxLife())
                        {
                            ItemInventory.ShowFullHealthDialog();
                            return TransitionResult.fail;
                        }

                        if (World.UseDebugLog) UnityEngine.Debug.Log("-------------- FromBagTo AddHeroPotions ");

                        _item.CurrHolder = ItemHolders.hero;
                        gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
                        gameObject.SendMessageUpwards("AddHeroPotions", _item);
                        Destroy(_item.gameObject);
                        return TransitionResult.success;
                    }
                }
                //из бутова в героя - не проверять слоты, а сразу добавлять, если слото хватает
                if (_item.item.PlaceHolder == EPlaceHolder.boost)
                {
                    if (World.UseDebugLog) UnityEngine.Debug.Log("-----------------------------  FromBagToHero BOOST ");

                    if (World.GetCharacter().GetInventory().IsBoostActive(_item.item.Key))
                    {
                        ItemInventory.ShowEffectActiveDialog();
                        return TransitionResult.fail;
                    }
                    
                    gameObject.SendMessageUpwards("AddHeroBoosts", _item);
                    return TransitionResult.fail;
                }
                //если в текущем слоте что-то есть
                //swap item SLOT
                if (slot.SlotItem != null)
                {
                    //предмет перетаскиваемый
                    var _oldSlot = _item.originalParent.GetComponent<SlotHandler>();

                    //убираем старые артефакты слота что остался в форме -> он не выдан
                    gameObject.SendMessageUpwards("PopHero", slot.SlotItem);
                    gameObject.SendMessageUpwards("PopHero", _oldSlot.SlotItem);
                    __SwapSlots(_oldSlot, slot);
                    
                    gameObject.SendMessageUpwards("AddHero", slot.SlotItem);
                    gameObject.SendMessageUpwards("AddHero", _oldSlot.SlotItem);

                    ItemHandlerPair pp = new ItemHandlerPair();
                    pp.m_takeOff = _oldSlot.SlotItem;
                    pp.m_takeOn = slot.SlotItem;
                    gameObject.SendMessageUpwards("EquipIsChanged", pp);

                    int sec_dir_index = World.GetCharacter().GetBagCapacity(ItemHolders.bag);

                    int free_item = World.GetCharacter().GetInventory().FindFreeSlot(sec_dir_index, _oldSlot.SlotItem.item);
                    if (free_item != -1)
                    {
                        World.GetCharacter().GetInventory().PlaceItem(_oldSlot.SlotItem.item, ItemLocation.bag, free_item);
                    }

                    return TransitionResult.next;
                }
                // For an empty target, the equip data index is PlaceHolder minus one, the same
                // mapping used in _AcceptItemTavernHero.
                _item.CurrHolder = ItemHolders.hero;
                World.GetCharacter().PlaceItem(_item.item, ItemLocation.equip, (int)_item.item.PlaceHolder - 1);
                
                gameObject.SendMessageUpwards("AddHero", _item);
                break;
            case EEquipState.placeholder:
                return TransitionResult.fail;
            // On a level restriction, AddHero is still sent for the item before the drop is
            // refused.
            case EEquipState.req_level:
                Dlg.ShowDialogWindowNGUI(EWindowID.ItemPlayerLevelRestrict);
                gameObject.SendMessageUpwards("AddHero", _item);
                return TransitionResult.fail;
        }

        // Also reached for equip states the switch does not list.
        return TransitionResult.next;
    }

    /// <summary>
    /// Callback for the discount overwrite dialog. Only ConsumeAnyway applies the discount; other
    /// buttons leave it alone and do not write the item back into the bag data. It always returns
    /// true.
    /// </summary>
    bool ConfirmOverriteCallback(object sender, EButton bt)
    {
        if (bt == EButton.ConsumeAnyway)
        {
            if(sender != null && sender is ItemHolder)
            {
                ItemHolder disc_it = (ItemHolder)sender;
                if(disc_it != null && disc_it.Handler != null)
                {
                    disc_it.Handler.CurrHolder = ItemHolders.hero;
                    gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
                    gameObject.SendMessageUpwards("AddHeroMagicDiscount", disc_it.Handler);
                    Destroy(disc_it.Handler.gameObject);//скрываем, т.к. может его нажать ещё раз, а функционал уже его использует
                }
            }
        }

        return true;
    }

    /// <summary>
    /// от героя к торговцу
    /// </summary>
    /// <param name="_item"> сам объект </param>
    /// <param name="slot">слот в который возвращаться, если ни куда не попали</param>
    /// <returns></returns>
    private TransitionResult _AcceptItemFromHeroToMerchant(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog) UnityEngine.Debug.Log("-------------- FromHeroToMerchant FromHeroToMerchant  ");

        // Marking the item as hero makes AcceptItemToMerchant take its first branch inside
        // SellItemToMerchant, which sends EquipIsChanged with the item as m_takeOff.
        _item.CurrHolder = ItemHolders.hero;
        SellItemToMerchant(_item);

        //если вдруг нашли новый пустой слот для предмета, то заменяем слот, если с ним всё сопстветствует
        //либо коварно добавляем то что надо
        if (slot.SlotItem != null)
        {
            bool needDestroy = true;
            var slots = GetInventorySlots();
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].SlotItem == null)
                {
                    slot = slots[i];
                    needDestroy = false;
                    break;
                }
            }
            if (needDestroy)
            {
                Destroy(_item.gameObject);
                _item = null;
                return TransitionResult.success;
            }
        }
        else
        {
            return TransitionResult.next;
        }
        return TransitionResult.next;
    }

    /// <summary>
    /// из сумки в торговца
    /// </summary>
    /// <param name="_item"> сам объект </param>
    /// <param name="slot">слот в который возвращаться, если ни куда не попали</param>
    /// <returns></returns>
    private TransitionResult _AcceptItemFromBagToMerchant(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog) UnityEngine.Debug.Log("-------------- FromBagToMerchant FromBagToMerchant  ");

        bool needDestroy = IsConsumable(_item.item);
        _item.CurrHolder = ItemHolders.merchant;
        ItemBundle it = new ItemBundle();
        it.Callback = TransferKind.invalid;
        it.Handler = _item;
        gameObject.SendMessageUpwards("AddMerch", it);
        gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);

        // The holder is already merchant here, so AcceptItemToMerchant takes its second branch and
        // sends no EquipIsChanged.
        AcceptItemToMerchant(_item, mItemHolder);

        // An occupied target is swapped for the first empty slot within capacity; if none exists,
        // the object is destroyed.
        if (slot != null && slot.SlotItem != null)
        {
            var emptySlot = FindEmptySlot();
            if (emptySlot == null)
            {
                needDestroy = true;
            }
            else
            {
                slot = emptySlot;
            }
        }

        if (needDestroy ||
            (_item.item.PlaceHolder == EPlaceHolder.essence) ||
            (_item.item.PlaceHolder == EPlaceHolder.ingredient))
        {
            Destroy(_item.gameObject);
            return TransitionResult.success;
        }
        return TransitionResult.next;
    }

    /// <summary>
    /// из торговца в сумку
    /// </summary>
    /// <param name="_item"> сам объект </param>
    /// <param name="slot">слот в который возвращаться, если ни куда не попали</param>
    /// <returns></returns>
    private TransitionResult _AcceptItemFromMerchantToBag(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog) UnityEngine.Debug.Log("-------------- FromMerchantToBag FromMerchantToBag  " + (slot == null) + " " + (_item == null));
        if (!isCoinsEnough(_item.item, true)) return TransitionResult.fail;

        //закрыт
        if (slot != null && !slot.isExpanded)
        {
            return TransitionResult.fail;
        }
        //неQuest
        if (!_item.item.CanBuy)
        {
            if(_item.item.Key == "b_015")
            {
                WrapWndParams _wndParam = Dlg.GetWndParams(EWindowID.queststart_failure, null);
                Dlg.ShowDialogWindowNGUI(_wndParam);
                return TransitionResult.fail;
            }
            else
            {
                WrapWndParams ss = Dlg.GetWndParams(EWindowID.WarningQuestPossible_, null);
                ss.Values = new Dictionary<string, object>();
                string hair = (World.GetCharacter().Statistics[EStatistics.quest_spend_minutes] / 60).ToString();
                ss.Values.Add("hours", hair);
                Dlg.ShowDialogWindowNGUI(ss);
                return TransitionResult.fail;
            }
        }
        //если наш бутов уже есть в продаже на торговце, то игнорируем покупку
        if(_item.item.Key == "b_015")
        {
            // Parent receivers of IsExistBoost_epic fill in the ExistenceInfo. The purchase is
            // refused if the inventory already holds the key or any receiver set is_exist.
            ExistenceInfo _has_epic_boost_ = new ExistenceInfo();
            gameObject.SendMessageUpwards("IsExistBoost_epic", _has_epic_boost_);
            if (World.GetCharacter().GetInventory().HasBoost(_item.item.Key) || _has_epic_boost_.is_exist)
            {
                Dlg.ShowDialogWindowNGUI(EWindowID.PotionSpeedIsAlreadyBuyedException);
                return TransitionResult.fail;
            }
        }

        //если в текущем не пустой или он не валиден, то искать слот в своей сумке
        if (slot == null || ((slot != null) && (slot.SlotItem != null)))
        {
            // If no empty slot exists, or the one found is locked, the expand dialog opens with
            // ExpandToMerch as its callback.
            var _slot = FindEmptySlot();
            if (_slot == null || (_slot != null && !_slot.isExpanded))
            {
                Dlg.ShowDialogWindowNGUI(EWindowID.ExpandWindow, ExpandToMerch);
                return TransitionResult.fail;
            }
            slot = _slot;
        }
        //перемещаем
        int sec_dir_index = World.GetCharacter().GetBagCapacity(ItemHolders.bag);

        int free_item = World.GetCharacter().GetInventory().FindFreeSlot(sec_dir_index, _item.item);
        if (free_item != -1)
        {
            World.GetCharacter().PlaceItem(_item.item, ItemLocation.bag, free_item);
        }
        _item.CurrHolder = ItemHolders.bag;
        gameObject.SendMessageUpwards("AddHero", _item);
        return TransitionResult.next;
    }

    /// <summary>
    /// Expand-dialog callback for merchant screens. Tower forwards to the merchant tower window if
    /// it is open, otherwise to the tower window. Back asks the merchant tower window to reset its
    /// cost, passing sender. It always returns true.
    /// </summary>
    bool ExpandToMerch(object sender, EButton e)
    {
        var expWnd = GameObject.Find(ScreenOptions.GetMerchantTowerWindowName());
        if (e == EButton.Tower)
        {
            if (expWnd != null)
            {
                expWnd.SendMessage("OnDlgNotEnoughSlotsTower");
            }
            else
            {
                var __expWnd = GameObject.Find(ScreenOptions.GetTowerWindowName());
                if (__expWnd != null)
                {
                    __expWnd.SendMessage("OnDlgNotEnoughSlotsTower");
                }
            }
        }
        else if (e == EButton.Back)
        {
            if (expWnd != null)
            {
                expWnd.SendMessage("ResetCostNotEnoughtSlots", sender);
            }
        }
        return true;
    }

    /// <summary>
    /// от торговца в слот героя
    /// </summary>
    /// <param name="_item"> сам объект </param>
    /// <param name="slot">слот в который возвращаться, если ни куда не попали</param>
    /// <returns></returns>
    private TransitionResult _AcceptItemFromMerchantToHero(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog) UnityEngine.Debug.Log("-------------- FromMerchantToHero FromMerchantToHero  ");

        //проверка монет
        if (!isCoinsEnough(_item.item, true)) return TransitionResult.fail;
        //неQuest
        if (!_item.item.CanBuy)
        {
            if (_item.item.Key == "b_015")
            {
                WrapWndParams _wndParam = Dlg.GetWndParams(EWindowID.queststart_failure, null);
                Dlg.ShowDialogWindowNGUI(_wndParam);
                return TransitionResult.fail;
            }
            else
            {
                WrapWndParams ss = Dlg.GetWndParams(EWindowID.WarningQuestPossible_, null);
                ss.Values = new Dictionary<string, object>();
                int _full = World.GetCharacter().Statistics[EStatistics.quest_spend_minutes] / 60;
                string hair = _full.ToString();
                ss.Values.Add("hours", hair);
                Dlg.ShowDialogWindowNGUI(ss);
                return TransitionResult.fail;
            }
        }

        bool needDestroy = IsConsumable(_item.item);
        EEquipState res = World.Instance.Character.GetEquipState(_item.item);
        switch (res)
        {
            case EEquipState.possible:
                // The first character handler whose types include the item's PlaceHolder is
                // chosen. If it has no empty slot within capacity, the expand dialog opens with
                // the item as Context.
                if (slot == null || slot.SlotItem != null)
                {
                    InventoryHandler invHandler = null;

                    foreach (var x in World.Instance.Character.GetInventory().InventoryHandlers)
                    {
                        if (x.ReciveEquipTypes.Contains(_item.item.PlaceHolder))
                        {
                            invHandler = x;
                            var emptySlot = invHandler.FindEmptySlot();
                            if (emptySlot == null)
                            {
                                WrapWndParams ss = Dlg.GetWndParams(EWindowID.ExpandWindow, ExpandToMerch);
                                ss.Context = _item.item;
                                Dlg.ShowDialogWindowNGUI(ss);
                                return TransitionResult.fail;
                            }
                            break;
                        }

                    }
                    //если в текущем неразмещаемом слоте что-то есть
                    if (invHandler != null)
                    {
                        invHandler.TabButtonOn();

                        // The current occupant is popped from the hero side and offered to the
                        // chosen handler with a null slot. Only if it is accepted does the dragged
                        // item take the hero role.
                        gameObject.SendMessageUpwards("PopHero", slot.SlotItem);

                        if (invHandler.TryReceiveItem(slot.SlotItem, null))
                        {
                            _item.CurrHolder = ItemHolders.hero;
                            gameObject.SendMessageUpwards("AddHero", _item);
                            return TransitionResult.next;
                        }
                        else
                        {
                            Dlg.ShowDialogWindowNGUI(EWindowID.ExpandWindow);
                            return TransitionResult.fail;
                        }
                    }
                    // Reached when no handler accepts the PlaceHolder.
                    return TransitionResult.fail;
                }
                break;
            case EEquipState.placeholder:
                return TransitionResult.fail;
            case EEquipState.req_level:
                Dlg.ShowDialogWindowNGUI(EWindowID.ItemPlayerLevelRestrict);
                return TransitionResult.fail;
        }
        // This second coin check uses the same rule as the one at the start, so it only matters
        // for non-consumables whose SecondaryHolder is merchant.
        if ((_item.item.SecondaryHolder == ItemHolders.merchant) && (!isCoinsEnough(_item.item, true)) && (!needDestroy)) return TransitionResult.fail;

        // Consumables go through the buy-and-use routine. Any reason other than success becomes
        // fail.
        if (needDestroy)
        {
            EReasone quest = _AcceptItemToMerchant(_item, true);
            if (quest == EReasone.success)
            {
                return TransitionResult.success;
            }
            else
                return TransitionResult.fail;
        }
        else
        {
            //короч если не только что купили, а перемещали магич из едит-локации сама торговля не работает - продажа в инвентарь героя
            Item _torg_item = _item.item;
            // Non-consumables stay as objects; both the view holder and the data holder become
            // hero before AddHero is sent.
            ItemHolders holder = ItemHolders.hero;
            _item.CurrHolder = holder;
            _torg_item.SecondaryHolder = holder;

            gameObject.SendMessageUpwards("AddHero", _item);
        }

        return TransitionResult.next;
    }

    /// <summary>
    /// от торговца в торговца
    /// </summary>
    /// <param name="_item"> сам объект </param>
    /// <param name="slot">слот в который возвращаться, если ни куда не попали</param>
    /// <returns></returns>
    private TransitionResult _AcceptItemFromMerchantToMerchant(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog) UnityEngine.Debug.Log("-------------- FromMerchantToMerchant FromMerchantToMerchant  ");

        bool _acc = IsConsumable(_item.item);
        if (_acc)
        {
            // If a static placeholder clone exists, it is put back into the source slot with the
            // same Item and the static reference is cleared, so the source slot is not left empty.
            if (SlotHandler.clonedItemObject != null)
            {
                var _oldSlot = _item.originalParent.GetComponent<SlotHandler>();
                _oldSlot.SlotItem = SlotHandler.clonedItemObject.GetComponent<ItemHandler>();
                _oldSlot.SlotItem.item = _item.item;
                SlotHandler.clonedItemObject = null;
            }

            ItemBundle it = new ItemBundle();
            it.Callback = TransferKind.from_merch_to_merch;
            it.Handler = _item;
            gameObject.SendMessageUpwards("AddMerch", it);
            Destroy(_item.gameObject);
            _item = null;
            return TransitionResult.success;
        }
        else
        {
            if (World.GetCharacter().IsBlocked)
            {
                return TransitionResult.fail;
            }
            if (slot.SlotItem == null)
            {
                return TransitionResult.old_place;
            }
        }
        return TransitionResult.fail;
    }

    /// <summary>
    /// из сумки в сумку
    /// </summary>
    /// <param name="_item"> сам объект </param>
    /// <param name="slot">слот в который возвращаться, если ни куда не попали</param>
    /// <returns></returns>
    private TransitionResult _AcceptItemFromHeroToBag(ItemHandler _item, ref SlotHandler slot)
    {
        //принципиальная вещь - если положили в СВОЙ ЖЕ слот - то ничего сьабывать не надо
        if (slot != null && _item == slot.SlotItem) return TransitionResult.fail;
        //если в самый текущий заняты и в этот слот положили, то проверка на перекладку
        if (slot != null && slot.IsBusy) return TransitionResult.fail;

        //если в текущем не пустой или он не валиден, то искать слот в своей сумке
        if (slot == null || ((slot != null) && (slot.SlotItem != null)))
        {
            var _slot = FindEmptySlot();
            if (_slot == null)
            {
                // When the bag is full, ingredients and discounts fail without the expand dialog;
                // all other items show it.
                if (_item.item.PlaceHolder != EPlaceHolder.ingredient && _item.item.PlaceHolder != EPlaceHolder.discounts)
                {
                    Dlg.ShowDialogWindowNGUI(EWindowID.ExpandWindow, ExpandWindowCallBack);
                }
                return TransitionResult.fail;
            }
            slot = _slot;
        }
        else if (!slot.isExpanded)
        {
            if (_item.item.PlaceHolder != EPlaceHolder.ingredient && _item.item.PlaceHolder != EPlaceHolder.discounts)
            {
                Dlg.ShowDialogWindowNGUI(EWindowID.ExpandWindow, ExpandWindowCallBack);
            }
            return TransitionResult.fail;
        }

        // Parents are re-told AddHero. The actual move is done by CheckItemSend's tail on next.
        gameObject.SendMessageUpwards("AddHero", _item);
        return TransitionResult.next;
    }

    /// <summary>
    /// Expand-dialog callback for non-merchant screens. Tower navigates through the tower window if
    /// it is open, otherwise through the merchant tower window. Other buttons do nothing, and it
    /// always returns true.
    /// </summary>
    bool ExpandWindowCallBack(object sender, EButton e)
    {
        if (e == EButton.Tower)
        {
            var expWnd = GameObject.Find(ScreenOptions.GetTowerWindowName());
            if (expWnd == null)
            {
                expWnd = GameObject.Find(ScreenOptions.GetMerchantTowerWindowName());
                if (expWnd != null)
                {
                    expWnd.SendMessage("GotoWithCheckTransactionMerchantEx", EScreenID.tower);
                }
            }
            else
            {
                expWnd.SendMessage("GotoWithCheckTransactionEx", EScreenID.tower);
            }
        }
        return true;
    }

    /// <summary>
    /// Tries to place _item into slot on this panel. It dispatches on (mItemHolder, CurrHolder) to
    /// a transition routine and returns false on fail. Then, unless the routine already returned
    /// success, it detaches the item from its source slot, parents it under slot, and updates
    /// holders.
    /// </summary>
    private bool CheckItemSend(SlotHandler slot, ItemHandler _item)
    {
        // Items not coming from the hero side bring this panel's tab to the front, both before and
        // after the move.
        if (_item.CurrHolder != ItemHolders.hero)
        {
            TabButtonOn();
        }
        // в героя
        if (this.mItemHolder == ItemHolders.hero)
        {
            switch (_item.CurrHolder)
            {
                // A hero item dropped back on the hero panel goes straight to the reparenting
                // tail.
                case ItemHolders.hero:
                    _AcceptItemToMerchant(_item);
                    break;
                case ItemHolders.bag:
                    TransitionResult res__ = _AcceptItemFromBagToHero(_item, ref slot);
                    if (res__ == TransitionResult.fail)
                    {
                        return false;
                    }
                    else if (res__ == TransitionResult.success)
                    {
                        return true;
                    }
                    break;
                case ItemHolders.merchant:
                    //из аукционного дома/почты ты положил вещь в строку героя         
                    TransitionResult res___ = _AcceptItemFromMerchantToHero(_item, ref slot);
                    if (res___ == TransitionResult.fail)
                    {
                        return false;
                    }
                    else if (res___ == TransitionResult.success)
                    {
                        return true;
                    }
                    break;
            }
        }
        // в сумку
        if (this.mItemHolder == ItemHolders.bag)
        {
            switch (_item.CurrHolder)
            {
                case ItemHolders.bag:
                    TransitionResult res_1 = _AcceptItemFromHeroToBag(_item, ref slot);
                    if (res_1 == TransitionResult.fail)
                    {
                        return false;
                    }
                    break;
                case ItemHolders.merchant:
                    TransitionResult res_2 = _AcceptItemFromMerchantToBag(_item, ref slot);
                    if (res_2 == TransitionResult.fail)
                    {
                        return false;
                    }
                    break;
                case ItemHolders.hero:
                    TransitionResult res_3 = _AcceptItemTavernHero(_item, ref slot);
                    if (res_3 == TransitionResult.fail)
                    {
                        return false;
                    }
                    else if (res_3 == TransitionResult.success)
                    {
                        return true;
                    }
                    break;
            }
        }
        // в торговца
        if (this.mItemHolder == ItemHolders.merchant)
        {
            switch (_item.CurrHolder)
            {
                case ItemHolders.merchant:

                    // old_place also clears isDragging and returns false, so the item snaps back
                    // to its source slot.
                    TransitionResult old_place_flag_ = _AcceptItemFromMerchantToMerchant(_item, ref slot);
                    if (old_place_flag_ == TransitionResult.old_place)
                    {
                        //возврат в родной слот
                        _item.isDragging = false;
                        return false;
                    }
                    else if (old_place_flag_ == TransitionResult.next)
                    {
                        break;
                    }
                    else if (old_place_flag_ == TransitionResult.success)
                    {
                        return true;
                    }
                    return false;
                case ItemHolders.hero:
                    TransitionResult res4 = _AcceptItemFromHeroToMerchant(_item, ref slot);

                    if (res4 == TransitionResult.success)
                    {
                        return true;
                    }

                    break;
                case ItemHolders.bag:
                    TransitionResult res5 = _AcceptItemFromBagToMerchant(_item, ref slot);

                    if (res5 == TransitionResult.success)
                    {
                        return true;
                    }

                    break;
            }
        }

        // The source slot is taken from originalParent, or from the item's current parent when
        // originalParent is unset.
        SlotHandler itemInst123 = null;
        if (_item.originalParent == null)
        {
            itemInst123 = _item.GetParentSlot();
        }
        else
        {
            itemInst123 = _item.originalParent.GetComponent<SlotHandler>();
        }

        // A clone source slot keeps its item when a consumable is taken from it; every other drop
        // clears the source. For example, a potion dragged from a clone slot gives clearOldSlot =
        // !true = false.
        bool tavern_flag = itemInst123.isClone;
        bool clearOldSlot = IsConsumable(_item.item) ? !tavern_flag : true;
        if (clearOldSlot)
        {
            itemInst123.SlotItem = null;
        }
        // When the source is a clone slot and the static clone object exists, that clone's handler
        // is put back into the source slot.
        if (tavern_flag && SlotHandler.clonedItemObject)
        {
            ItemHandler _handler = SlotHandler.clonedItemObject.GetComponent<ItemHandler>();
            itemInst123.SlotItem = _handler;
        }

        itemInst123.returnToSlot = clearOldSlot;

        // The item is centred at local zero in the new slot, and its texture is rebuilt after
        // reparenting.
        if (_item != null && _item.transform != null)
        {
            _item.transform.parent = slot.transform;
            _item.RebuildTexture(false);
            _item.transform.localPosition = Vector3.zero;
        }
        slot.SlotItem = _item;

        // The holders are updated for arrival on this panel only after the slot reference is set,
        // and the drag components are removed only after that.
        AcceptItemToMerchant(_item, mItemHolder);
        _item.RemoveDragComponents();
        if (_item.CurrHolder != ItemHolders.hero)
        {
            TabButtonOn();
        }
        _item.isDragging = false;
        return true;
    }

    /// <summary>
    /// True only for non-null potions and boosts. It decides destruction on purchase and how source
    /// slots are cleared.
    /// </summary>
    internal static bool IsConsumable(Item item)
    {
        return (item == null) ? false
: ((item.PlaceHolder == EPlaceHolder.potions) || (item.PlaceHolder == EPlaceHolder.boost));
    }

    /// <summary>
    /// Simulates a press through SendMessage("OnPress", true), and only when the tab is not already
    /// selected, so repeated calls do not press it again.
    /// </summary>
    internal void TabButtonOn()
    {
        if (mTabButton != null && !mTabButton.isSelected)
        {
            mTabButton.gameObject.SendMessage("OnPress", true);
        }
    }

    /// <summary>
    /// True for every non-null item except boosts, essences and ingredients.
    /// </summary>
    internal static bool IsIngredientLike(Item it)
    {
        if (it == null) return false;

        if (it.PlaceHolder == EPlaceHolder.boost || it.PlaceHolder == EPlaceHolder.essence || it.PlaceHolder == EPlaceHolder.ingredient)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Updates holders when an item arrives on the panel given by itemHolder; every call in this
    /// class passes mItemHolder. Items coming from the hero, or ingredient-like items arriving on
    /// the hero, take this panel as both holders and trigger EquipIsChanged: m_takeOff when leaving
    /// the hero, m_takeOn when arriving. Otherwise only ingredient-like items get their holders
    /// updated.
    /// </summary>
    private void AcceptItemToMerchant(ItemHandler item, ItemHolders itemHolder)
    {
        if ((item.CurrHolder == ItemHolders.hero) || (itemHolder == ItemHolders.hero && IsIngredientLike(item.item)))
        {
            item.CurrHolder = mItemHolder;
            item.item.SecondaryHolder = mItemHolder;
            ItemHandlerPair pp = new ItemHandlerPair();

            if (item.CurrHolder != ItemHolders.hero)
            {
                pp.m_takeOff = item;
                pp.m_takeOn = null;
            }
            else
            {
                pp.m_takeOff = null;
                pp.m_takeOn = item;
            }
            gameObject.SendMessageUpwards("EquipIsChanged", pp);
        }
        else
        {
            // Boosts, essences and ingredients arriving from a non-hero side keep their previous
            // holders.
            if (IsIngredientLike(item.item))
            {
                item.CurrHolder = mItemHolder;
                item.item.SecondaryHolder = mItemHolder;
            }
        }
    }

    /// <summary>
    /// Checks an item's price against the character's balances, with Cost[0] against gold and
    /// Cost[1] against experience, so Cost needs at least two entries. Gold is checked first, so at
    /// most one dialog shows. Example: 50 gold against a cost of 80 gives -30, which opens the
    /// coins dialog and returns false.
    /// </summary>
    internal bool HasEnoughResources(Item it)
    {
        if (World.Instance.Character.GetGold() - it.Cost[0] < 0)
        {
            __NotEnoughCoins(it.TitleText, true);
            return false;
        }

        if (World.Instance.Character.GetExperience() - it.Cost[1] < 0)
        {
            __NotEnoughGems(it.TitleText, true);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fails only when gold or experience is already below zero; the item's cost is not read here.
    /// from_merch selects the dialog icon.
    /// </summary>
    private bool isCoinsEnough(Item item, bool from_merch)
    {
        if (World.Instance.Character.GetGold() < 0)
        {
            __NotEnoughCoins(item.TitleText, from_merch);
            return false;
        }

        if (World.Instance.Character.GetExperience() < 0)
        {
            __NotEnoughGems(item.TitleText, from_merch);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Buy-and-use for consumables, reported as an EReasone. Potions with keys "p_005", "p_006" or
    /// "p_007" are refused at full life. Non-IsPotion potions always go to AddHeroPotions, while
    /// IsPotion ones are refused if their effect is active. Boosts are refused if active, or for
    /// "b_015" if already owned. Any other PlaceHolder gives fail.
    /// </summary>
    private EReasone _AcceptItemToMerchant(ItemHandler _item, bool buy_and_use)
    {
        if (_item.item.PlaceHolder == EPlaceHolder.potions)
        {
            bool process_result_ = (_item.item.Key == "p_005") ||
(_item.item.Key == "p_006") || (_item.item.Key == "p_007");
            if (process_result_ && World.GetCharacter().GetLife() == World.Instance.Character.GetMaxLife())
            {
                ItemInventory.ShowFullHealthDialog();
                return EReasone.full_health;
            }

            if (!Item.IsPotion(_item.item))
            {
                // With buy_and_use, the holder is set to hero before the parents are told.
                if (buy_and_use)
                {
                    _item.CurrHolder = ItemHolders.hero;
                }
                gameObject.SendMessageUpwards("AddHeroPotions", _item);
                AfterBuyingDestroy(_item);

                return EReasone.success;
            }
            if (World.GetCharacter().GetInventory().HasPotionEffect(_item.item.Key))
            {
                ItemInventory.ShowEffectActiveDialog();
                return EReasone.magic_type;
            }
            if (buy_and_use)
            {
                _item.CurrHolder = ItemHolders.hero;
            }
            gameObject.SendMessageUpwards("AddHeroMagicPotions", _item);
            AfterBuyingDestroy(_item);

            return EReasone.success;
        }
        if (_item.item.PlaceHolder == EPlaceHolder.boost)
        {
            if (World.GetCharacter().GetInventory().IsBoostActive(_item.item.Key))
            {
                ItemInventory.ShowEffectActiveDialog();
                return EReasone.boost_type;
            }
            if (_item.item.Key == "b_015")
            {
                ExistenceInfo _has_epic_boost_ = new ExistenceInfo();
                gameObject.SendMessageUpwards("IsExistBoost_epic", _has_epic_boost_);
                if (World.GetCharacter().GetInventory().HasBoost(_item.item.Key) || _has_epic_boost_.is_exist)
                {
                    Dlg.ShowDialogWindowNGUI(EWindowID.PotionSpeedIsAlreadyBuyedException);
                    return EReasone.boost_type;
                }
            }
            gameObject.SendMessageUpwards("AddHeroBoosts", _item);
            AfterBuyingDestroy(_item);
            return EReasone.success;
        }
        return EReasone.fail;
    }

    /// <summary>
    /// Удаление prefaba после покупки
    /// </summary>
    /// <param name="_item"></param>
    private void AfterBuyingDestroy(ItemHandler _item)
    {
        if (_item != null)
        {
            if (SlotHandler.clonedItemObject != null)
            {
                var _oldSlot = _item.originalParent.GetComponent<SlotHandler>();
                _oldSlot.SlotItem = SlotHandler.clonedItemObject.GetComponent<ItemHandler>();
                _oldSlot.SlotItem.item = _item.item;
                SlotHandler.clonedItemObject = null;
            }
            Destroy(_item.gameObject);
        }
    }

    /// <summary>
    /// Opens the gold-shortage dialog, with NotEnoghtCoinCall as the callback. The item title is
    /// passed as "item_name" wrapped in the fixed prefix and "[-]".
    /// </summary>
    private void __NotEnoughCoins(string _desc, bool from_merch)
    {
        string message = "[feb7b5]" + _desc + "[-]";
        WrapWndParams _param = Dlg.GetWndParams(EWindowID.LackofGoldWindow, NotEnoghtCoinCall);

        _param.WindowId = (int)EWindowID.LackofGoldWindow;
        _param.IconName = (from_merch) ? "ib_merch_bad" : "ib_notice";
        _param.Values = new Dictionary<string, object>();
        _param.Values.Add("item_name", message);
        Dlg.ShowDialogWindowNGUI(_param);
    }

    /// <summary>
    /// Same as __NotEnoughCoins, for the gems dialog, with NotEnoghtGemsCall as the callback.
    /// </summary>
    private void __NotEnoughGems(string _desc, bool from_merch)
    {
        string message = "[feb7b5]" + _desc + "[-]";
        WrapWndParams _param = Dlg.GetWndParams(EWindowID.LackOfGemsWindow, NotEnoghtGemsCall);
        _param.IconName = (from_merch) ? "ib_merch_bad" : "ib_notice";
        _param.WindowId = (int)EWindowID.LackOfGemsWindow;
        _param.Values = new Dictionary<string, object>();
        _param.Values.Add("item_name", message);

        Dlg.ShowDialogWindowNGUI(_param);
    }

    /// <summary>
    /// Dealer navigates to shrooms and Cave to cave; Back and any other button just close. It
    /// always returns true.
    /// </summary>
    private bool NotEnoghtGemsCall(object sender, EButton bt)
    {
        switch (bt)
        {
            case EButton.Dealer:
                __NavigateWindow(EScreenID.shrooms);
                break;
            case EButton.Cave:
                __NavigateWindow(EScreenID.cave);
                break;
            case EButton.Back:
                break;
        }
        return true;
    }

    /// <summary>
    /// Guard and Arena navigate to their screens; other buttons do nothing. It always returns true.
    /// </summary>
    private bool NotEnoghtCoinCall(object sender, EButton bt)
    {
        switch (bt)
        {
            case EButton.Guard:
                __NavigateWindow(EScreenID.guard);
                break;
            case EButton.Arena:
                __NavigateWindow(EScreenID.arena);
                break;
        }
        return true;
    }

    /// <summary>
    /// Navigation goes only through the merchant tower window; if that window is not open, nothing
    /// happens.
    /// </summary>
    void __NavigateWindow(EScreenID id)
    {
        var expWnd = GameObject.Find(ScreenOptions.GetMerchantTowerWindowName());
        if (expWnd != null)
        {
            expWnd.SendMessage("GotoWithCheckTransactionMerchantEx", id);
        }
    }

    /// <summary>
    /// Clears the selection on every slot whose item is not the given one. The given item's own
    /// slot keeps its current selection state.
    /// </summary>
    private void ShowItemDescription(ItemHandler item)
    {
        var slots = GetInventorySlots();
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].SlotItem != item && slots[i].IsSelected == true)
            {
                slots[i].IsSelected = false;
            }
        }
    }

    #endregion //Methods
}
