using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rest of the hero's inventory: gifts, boosts and potions in effect, the shop data listeners,
/// and the notices and sounds the item screens share.
/// </summary>
partial class ItemInventory
{
	List<Item> giftItems = new List<Item>();

	EventHandler shopLoaded;

	internal event EventHandler evtUpdateGiftsOnCloak;

	internal static void PlayNotEquipSound()
	{
		World.PlayFx("ui_negative");
	}

	internal static void PlayDeniedSound()
	{
		World.PlayFx("ui_neudacha");
	}

	internal static void ShowItemUnavailableDialog()
	{
		Dlg.ShowDialogWindowNGUI(17);
	}

	/// <summary>
	/// The same effect (potion or boost) is already working on the hero.
	/// </summary>
	internal static void ShowEffectActiveDialog()
	{
		Dlg.ShowDialogWindowNGUI(18);
	}

	internal static void ShowFullHealthDialog()
	{
		Dlg.ShowDialogWindowNGUI(19);
	}

	/// <summary>
	/// The ten potion boosts b_001 to b_010 are drunk and add percentages; the boosts after them
	/// are composite and add flat skill values.
	/// </summary>
	internal static bool IsBoostComposite(string key)
	{
		int number;
		return key.StartsWith("b_") && int.TryParse(key.Substring(2), out number) && number > 10;
	}

	internal static void AddBoostsChanged(EventHandler value)
	{
		ItemInventory.boostsChanged += value;
	}

	internal static void RemoveBoostsChanged(EventHandler value)
	{
		ItemInventory.boostsChanged -= value;
	}

	internal static void AddPotionsChanged(EventHandler value)
	{
		ItemInventory.potionsChanged += value;
	}

	internal static void RemovePotionsChanged(EventHandler value)
	{
		ItemInventory.potionsChanged -= value;
	}

	/// <summary>
	/// Removes the item handlers under every slot of the panel.
	/// </summary>
	internal static void ClearSlots(Transform trans)
	{
		foreach (SlotHandler slot in trans.GetComponentsInChildren<SlotHandler>())
		{
			ItemInventory.ClearSlot(slot.transform);
		}
	}

	internal static void ClearSlot(Transform slot)
	{
		ItemHandler[] handlers = slot.GetComponentsInChildren<ItemHandler>();
		for (int i = handlers.Length - 1; i >= 0; i--)
		{
			UnityEngine.Object.DestroyImmediate(handlers[i].gameObject);
		}
	}

	/// <summary>
	/// The named dialog only informs; whatever button closes it, the caller's callback runs.
	/// </summary>
	internal static bool OnNamedDialogResult(object sender, EButton bt)
	{
		ItemTitleInfo info = sender as ItemTitleInfo;
		if (info != null && info.Callback != null)
		{
			info.Callback(info, null);
		}
		return true;
	}

	/// <summary>
	/// Empties every slot and list, before the items are loaded again from the server.
	/// </summary>
	internal void Clear()
	{
		ClearHolder(ItemHolders.hero);
		boostItems.Clear();
		equippedPotions.Clear();
		giftItems.Clear();
		appliedDiscount = null;
		m_TempDiscount = null;
	}

	/// <summary>
	/// Collects into AllItems every item the hero holds: equipped, in the bag, boosts, potions,
	/// gifts and the applied discount; then tells the item listeners.
	/// </summary>
	internal void RefreshItems()
	{
		AllItems.Clear();
		AllItems.AddRange(GetItems(ItemLocation.equip, ItemHolders.none));
		AllItems.AddRange(GetItems(ItemLocation.bag, ItemHolders.none));
		AllItems.AddRange(boostItems.Values);
		AllItems.AddRange(equippedPotions.Values);
		AllItems.AddRange(giftItems);
		if (appliedDiscount != null)
		{
			AllItems.Add(appliedDiscount);
		}
		if (ItemInventory.itemsLoaded != null)
		{
			ItemInventory.itemsLoaded(null, null);
		}
	}

	/// <summary>
	/// The boosts working on the hero.
	/// </summary>
	internal List<Item> GetItems()
	{
		return new List<Item>(boostItems.Values);
	}

	internal List<Item> GetMiddleBoosts()
	{
		return GetBoosts(ECategory.boost);
	}

	internal List<Item> GetBigBoosts()
	{
		return GetBoosts(ECategory.special_boost);
	}

	List<Item> GetBoosts(ECategory category)
	{
		List<Item> list = new List<Item>();
		foreach (Item item in boostItems.Values)
		{
			if (item.Category == category)
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Amulets and rings on the hero: their magic lasts, unlike the boosts.
	/// </summary>
	internal List<Item> GetPermanentItems()
	{
		return GetItemsByPlaceHolder(ItemLocation.equip, ItemHolders.none, new List<EPlaceHolder> { EPlaceHolder.amulet, EPlaceHolder.ring });
	}

	/// <summary>
	/// The magic half of the bag (amulets, boosts, potions, rings, discounts).
	/// </summary>
	internal List<Item> GetItemsInBox()
	{
		List<Item> list = new List<Item>();
		for (int i = BagSlots.Length / 2; i < BagSlots.Length; i++)
		{
			if (BagSlots[i] != null)
			{
				list.Add(BagSlots[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Boosts and potions still in effect, for the timers panel.
	/// </summary>
	internal List<Item> GetItemsWithStats()
	{
		List<Item> list = GetItems();
		list.AddRange(equippedPotions.Values);
		return list;
	}

	internal List<Item> GetIngridientBoostEssens()
	{
		return GetBlockedItems(EPlaceHolder.essence);
	}

	internal List<Item> GetIngridientBoostItems()
	{
		return GetBlockedItems(EPlaceHolder.ingredient);
	}

	List<Item> GetBlockedItems(EPlaceHolder holder)
	{
		List<Item> list = new List<Item>();
		foreach (Item item in BagSlots)
		{
			if (item != null && item.PlaceHolder == holder && item.IsBlocked)
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Essences in the bag that can be used now (not blocked).
	/// </summary>
	internal int GetEssenceCount()
	{
		int count = 0;
		foreach (Item item in BagSlots)
		{
			if (item != null && item.PlaceHolder == EPlaceHolder.essence && !item.IsBlocked)
			{
				count++;
			}
		}
		return count;
	}

	internal bool HasBoost(string key)
	{
		return boostItems.ContainsKey(key);
	}

	/// <summary>
	/// The boost is owned and its time has not run out.
	/// </summary>
	internal bool IsBoostActive(string key)
	{
		return boostItems.ContainsKey(key) && boostItems[key].ActiveTill > (int)World.GetServerTime();
	}

	internal bool HasPotionEffect(string key)
	{
		return equippedPotions.ContainsKey(key);
	}

	internal void RemoveMagicPotion(string key)
	{
		if (equippedPotions.Remove(key) && ItemInventory.potionsChanged != null)
		{
			ItemInventory.potionsChanged(null, null);
		}
	}

	internal void AddPotionItem(Item it)
	{
		equippedPotions[it.Key] = it;
		if (ItemInventory.potionsChanged != null)
		{
			ItemInventory.potionsChanged(null, null);
		}
	}

	internal void NotifyBoostsChanged()
	{
		if (ItemInventory.boostsChanged != null)
		{
			ItemInventory.boostsChanged(null, null);
		}
	}

	/// <summary>
	/// A blocked item of that key lies in the bag.
	/// </summary>
	internal bool IsItemLocked(string key)
	{
		foreach (Item item in BagSlots)
		{
			if (item != null && item.Key == key && item.IsBlocked)
			{
				return true;
			}
		}
		return false;
	}

	internal bool ContainsItem(Item it)
	{
		return Array.IndexOf(EquipSlots, it) >= 0 || Array.IndexOf(BagSlots, it) >= 0 || boostItems.ContainsValue(it) || equippedPotions.ContainsValue(it);
	}

	internal Item GetActiveDiscount()
	{
		return AppliedDiscount;
	}

	internal void CancelDiscount()
	{
		m_TempDiscount = null;
		AppliedDiscount = null;
	}

	internal void ClearTempItems()
	{
		m_TempDiscount = null;
	}

	/// <summary>
	/// Takes the item out of the hero's equip and bag slots.
	/// </summary>
	internal void DetachItem(Item it)
	{
		if (!RemoveFromArray(EquipSlots, it, true))
		{
			RemoveFromArray(BagSlots, it, false);
		}
	}

	/// <summary>
	/// The item leaves the bag for the hero: its bag slot is free again.
	/// </summary>
	internal void CheckRest(Item it)
	{
		RemoveFromArray(BagSlots, it, false);
	}

	/// <summary>
	/// Moves the item off the hero (if it is on him) into the first free bag slot.
	/// </summary>
	internal void AddBagItem(Item it)
	{
		if (Array.IndexOf(BagSlots, it) >= 0)
		{
			return;
		}
		RemoveFromArray(EquipSlots, it, true);
		// The server's new copy of an item already in the bag (the same id) takes that item's slot.
		int slot = Array.FindIndex(BagSlots, b => b != null && b.Uid == it.Uid && it.Uid != "0");
		if (slot == -1)
			slot = FindFreeSlot(characterInfo.GetBagCapacity(ItemHolders.bag), it);
		if (slot != -1)
		{
			it.SecondaryHolder = ItemHolders.bag;
			PlaceItem(it, ItemLocation.bag, slot);
		}
	}

	internal void UnsubscribeChanges(EventHandler e, ContainerChangeKind tp)
	{
		switch (tp)
		{
		case ContainerChangeKind.ContainsEquipChanged:
			this.equipChanged = (EventHandler)Delegate.Remove(this.equipChanged, e);
			break;
		case ContainerChangeKind.ContainsBagChanged:
			this.bagChanged = (EventHandler)Delegate.Remove(this.bagChanged, e);
			break;
		}
	}

	/// <summary>
	/// What the equipped items add to a skill.
	/// </summary>
	internal int GetEquipSkill(SkillID id)
	{
		int value = 0;
		foreach (Item item in EquipSlots)
		{
			if (item != null && item.SkillsBonus.ContainsKey(id))
			{
				value += item.SkillsBonus[id];
			}
		}
		return value;
	}

	internal List<Item> GetGiftItems()
	{
		return giftItems;
	}

	/// <summary>
	/// The gift the hero shows: the one he holds.
	/// </summary>
	internal Item GetFavoriteItem()
	{
		foreach (Item item in giftItems)
		{
			if (item.SecondaryHolder == ItemHolders.hero)
			{
				return item;
			}
		}
		return null;
	}

	internal void AddGiftItem(Item it)
	{
		giftItems.Add(it);
	}

	/// <summary>
	/// Replaces the gifts with the server's list (entries hold "user_item"), then calls ev and
	/// tells the gift boxes.
	/// </summary>
	internal void UpdateGiftItems(ArrayList gifts, EventHandler ev)
	{
		giftItems.Clear();
		if (gifts != null)
		{
			foreach (object obj in gifts)
			{
				Dictionary<string, object> d = (Dictionary<string, object>)obj;
				if (d.ContainsKey("user_item"))
				{
					ItemCategory category;
					giftItems.Add(Item.CreateFromDataOut((Dictionary<string, object>)d["user_item"], out category, ECategory.invalid));
				}
			}
		}
		if (ev != null)
		{
			ev(giftItems, null);
		}
		if (evtUpdateGiftsOnCloak != null)
		{
			evtUpdateGiftsOnCloak(true, null);
		}
	}

	internal void AddShopLoadListener(EventHandler ev)
	{
		shopLoaded += ev;
	}

	internal void RemoveShopLoadListener(EventHandler ev)
	{
		shopLoaded -= ev;
	}

	/// <summary>
	/// Asks for the dealer's prices; the shop listeners hear when they are in.
	/// </summary>
	internal void ShopDataLoad()
	{
		ServerHandler.QueuePacketWithCallback(new DealerPricesPacket(), new EventHandler(OnDealerPricesLoaded));
	}

	void OnDealerPricesLoaded(object sender, EventArgs e)
	{
		if (shopLoaded != null)
		{
			shopLoaded(sender, e);
		}
	}
}
