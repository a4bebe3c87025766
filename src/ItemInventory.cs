/*
 * Keeps a character's items in several places: six equip slots, a bag array, a flat AllItems list,
 * boosts keyed by item key, and equipped potions keyed by item key. The bag array is split in
 * half. The first half holds ordinary goods and the second half holds magic goods (amulets,
 * boosts, potions, rings, discounts). Placement and removal methods write the arrays and then
 * raise the bag or equip events that callers register through SubscribeChanges. Static helpers
 * fill Unity slot views with ItemHandler children, and queue packets to take items off or use them
 * when hero items move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

partial class ItemInventory
{
	/// <summary>
	/// Sized 6 by the constructor. PlaceItem, RemoveItem and GetItemAt ignore indexes at or past
	/// the end.
	/// </summary>
	internal Item[] EquipSlots;

	/// <summary>
	/// Null means a free slot. Indexes below Length/2 form the bag part and the rest form the magic
	/// part, as CountFreeSlots and FindFreeSlot split them.
	/// </summary>
	internal Item[] BagSlots;

	/// <summary>
	/// Rebuilt by LoadUserItems from the server reply.
	/// </summary>
	internal List<Item> AllItems;

	/// <summary>
	/// One boost per key; AddBoostItem replaces an existing entry with the newer item.
	/// </summary>
	Dictionary<string, Item> boostItems;

	/// <summary>
	/// Filled by PlaceItem. A potion whose key is already present is not added again.
	/// </summary>
	Dictionary<string, Item> equippedPotions;

	Item appliedDiscount;

	public Item m_TempDiscount;

	CharacterInfo characterInfo;

	internal List<InventoryHandler> InventoryHandlers;

	static EventHandler itemsLoaded;

	EventHandler bagChanged;

	EventHandler equipChanged;

	EventHandler heroChanged;

	EventHandler discountChanged;

	static EventHandler boostsChanged;

	static EventHandler potionsChanged;

	static Dictionary<string, int> itemCounts;

	internal ItemInventory(int count_slots, CharacterInfo charInf)
	{
		this.AllItems = new List<Item>();
		this.boostItems = new Dictionary<string, Item>();
		this.equippedPotions = new Dictionary<string, Item>();
		this.InventoryHandlers = new List<InventoryHandler>();
		this.characterInfo = charInf;
		int a = 6;
		this.EquipSlots = new Item[a];
		this.BagSlots = new Item[count_slots];
	}

	static ItemInventory()
	{
	}

	public Item AppliedDiscount
	{
		get
		{
			return this.appliedDiscount;
		}
		set
		{
			// A DealerPricesPacket is queued only when the reference changes, so assigning the
			// same item again sends nothing.
			if (this.appliedDiscount != value)
			{
				Packet a = new DealerPricesPacket();
				ServerHandler.QueuePacketWithCallback(a, new EventHandler(this.OnDealerPricesLoaded));
			}
			this.appliedDiscount = value;
		}
	}

	/// <summary>
	/// Each name comes from the localized "title" id of its data set, and a missing title leaves
	/// that name empty. The ItemTitleInfo goes along as Context for OnNamedDialogResult.
	/// </summary>
	internal static void ShowNamedDialog(ItemTitleInfo st)
	{
		WrapWndParams a = Dlg.GetWndParams(241, new ButtonResultHandler(ItemInventory.OnNamedDialogResult));
		string b = string.Empty;
		if (st.FirstData.ContainsKey("title"))
		{
			b = Locale.GetText((int)st.FirstData["title"]);
		}
		string c = string.Empty;
		if (st.SecondData.ContainsKey("title"))
		{
			c = Locale.GetText((int)st.SecondData["title"]);
		}
		a.Values = new Dictionary<string, object>();
		a.Values.Add("name_1", b);
		a.Values.Add("name_2", c);
		a.Context = st;
		Dlg.ShowDialogWindowNGUI(a);
	}

	/// <summary>
	/// Only entries that wrap a "user_item" dictionary become items, and results that
	/// CreateFromDataOut returns as null are skipped. A null list leaves AllItems empty.
	/// FartsSoundEnabled ends true only if an item with key g_034 was loaded. Finally ev is called
	/// with null arguments.
	/// </summary>
	internal void LoadUserItems(System.Collections.ArrayList list, EventHandler ev)
	{
		this.AllItems.Clear();
		bool a = false;
		if (list != null)
		{
			foreach (object obj in list)
			{
				Dictionary<string, object> d = (Dictionary<string, object>)obj;
				if (!d.ContainsKey("user_item"))
				{
				}
				else
				{
					d = (Dictionary<string, object>)d["user_item"];
					ItemCategory e = ItemCategory.count;
					Item f = Item.CreateFromDataOut(d, out e, ECategory.invalid);
					if (f != null)
					{
						this.AllItems.Add(f);
						if (f.Key == "g_034")
						{
							a = true;
						}
					}
				}
			}
		}
		World.FartsSoundEnabled = a;
		if (ev != null)
		{
			ev(null, null);
		}
	}

	/// <summary>
	/// Returns exist when either this applied discount or the current character's temporary
	/// discount is set; otherwise it returns possible.
	/// </summary>
	internal ExistStatus GetDiscountStatus(string key)
	{
		if (this.AppliedDiscount != null || World.GetCharacter().GetInventory().m_TempDiscount != null)
		{
			return ExistStatus.exist;
		}
		return ExistStatus.possible;
	}

	/// <summary>
	/// The caption is text 1489 with two substitutions. &amp;use becomes text 1488 for composite
	/// boosts, 836 for other items, or 2020 for b_016 and b_017. &amp;potion becomes the item
	/// title. The merchant icon is used when no screen is current or the merchant screen is
	/// current; otherwise the notice icon is used.
	/// </summary>
	internal static void ShowItemUseDialog(ButtonResultHandler dlg, ItemEntry st)
	{
		bool a = true;
		if (World.GetCurrentScreenBase() != null)
		{
			a = (World.GetCurrentScreenBase().ScreenID == EScreenID.merchant);
		}
		WrapWndParams b = new WrapWndParams(1489);
		b.IconName = ((!a) ? "ib_notice" : "ib_merch_good");
		b.sound = EDialogSound.ui_pop_up;
		b.Caption = Locale.GetText(1489);
		string c = (!ItemInventory.IsBoostComposite(st.Item.Key)) ? Locale.GetText(836) : Locale.GetText(1488);
		if (st.Item.Key == "b_016" || st.Item.Key == "b_017")
		{
			c = Locale.GetText(2020);
		}
		// The level colour tag is repeated after each space so every word is coloured. For
		// example, "Big Potion" becomes tag + "Big " + tag + "Potion".
		string d = ColorManager.GetColorHTML(EColor.level) + st.Item.TitleText.Replace(" ", " " + ColorManager.GetColorHTML(EColor.level));
		b.Caption = b.Caption.Replace("&use", c).Replace("&potion", d);
		WrapWndParams i = b;
		ArrayList e = new System.Collections.ArrayList();
		e.Add(EButton.Ok);
		e.Add(EButton.Back);
		i.Buttons = e;
		b.Message = Locale.GetText(688);
		b.ResultHandler = dlg;
		b.Context = st;
		Dlg.ShowDialogWindowNGUI(b);
	}

	/// <summary>
	/// An inactive object is switched on while FillSlots runs, because GetComponentsInChildren
	/// finds only active children by default. Afterwards it is set back to its former state.
	/// </summary>
	internal static void InitHeroItems(Transform tr, List<ValueItem> items)
	{
		if (tr == null || tr.gameObject == null)
		{
			return;
		}
		bool a = tr.gameObject.active;
		if (!a)
		{
			tr.gameObject.SetActiveRecursively(true);
		}
		if (items != null)
		{
			ItemInventory.FillSlots(tr, items);
		}
		if (a != tr.gameObject.active)
		{
			tr.gameObject.SetActiveRecursively(a);
		}
	}

	/// <summary>
	/// The slots are cleared first, then items go into the slot handlers in child order, and items
	/// beyond the slot count are dropped. MaxCountGroups counts groups of ten, so 23 items give
	/// ceil(2.3) = 3. An empty list leaves the slots cleared and the group count untouched.
	/// </summary>
	internal static void FillSlots(Transform trans, List<ValueItem> items)
	{
		ItemInventory.ClearSlots(trans);
		SlotHandler[] a = trans.GetComponentsInChildren<SlotHandler>();
		if (a == null || items == null || items.Count == 0)
		{
			return;
		}
		int b = 0;
		foreach (ValueItem item in items)
		{
			if (b < a.Length)
			{
				ItemInventory.SetSlotItem(a[b++], item);
			}
		}
		SlotGroupsHandler e = trans.GetComponent<SlotGroupsHandler>();
		if (e != null)
		{
			e.MaxCountGroups = Mathf.CeilToInt((float)items.Count / 10f);
		}
	}

	/// <summary>
	/// RefreshItems runs first. The method then returns the first item in AllItems held by the
	/// hero, or null.
	/// </summary>
	internal Item FindHeroItem()
	{
		this.RefreshItems();
		foreach (Item item in this.AllItems)
		{
			if (item.SecondaryHolder == ItemHolders.hero)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Existing ItemHandler children are destroyed immediately, back to front, so the new item is
	/// the only one left in the slot. The new object is offset by -1 on z.
	/// </summary>
	internal static void SetSlotItem(SlotHandler slot, ValueItem item)
	{
		if (slot != null)
		{
			ItemHandler[] a = slot.transform.GetComponentsInChildren<ItemHandler>();
			if (a != null)
			{
				for (int i = a.Length - 1; i >= 0; i--)
				{
					UnityEngine.Object.DestroyImmediate(a[i].gameObject);
				}
			}
		}
		GameObject gameObject = new GameObject("item");
		gameObject.transform.parent = slot.transform;
		gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		ItemHandler itemHandler = gameObject.AddComponent<ItemHandler>();
		itemHandler.Initialize(item);
	}

	/// <summary>
	/// Collects the items that started on the hero but now have no holder, and queues one
	/// TakeOffPacket for them. Nothing is sent when there are none.
	/// </summary>
	internal static void ResetItems(List<ValueItem> m_HeroItems)
	{
		List<Item> a = new List<Item>();
		foreach (ValueItem valueItem in m_HeroItems)
		{
			if (valueItem.m_item == null)
			{
			}
			else if (valueItem.m_StartHolder == ItemHolders.hero && valueItem.m_CurrentHolder == ItemHolders.none)
			{
				a.Add(valueItem.m_item);
			}
		}
		if (a.Count > 0)
		{
			Packet b = new TakeOffPacket(a);
			ServerHandler.QueuePacketWithCallback(b, null);
		}
	}

	/// <summary>
	/// Works in the opposite direction: items that started with no holder and now sit on the hero
	/// go into one UseItemsPacket, with ev as its callback. If there are none, ev is called at once
	/// with sender 0 and false is returned.
	/// </summary>
	internal static bool TryMoveHeroItems(List<ValueItem> m_HeroItems, EventHandler ev)
	{
		List<Item> a = new List<Item>();
		List<ValueItem> b = new List<ValueItem>();
		foreach (ValueItem valueItem in m_HeroItems)
		{
			if (valueItem.m_item == null)
			{
			}
			else if (valueItem.m_StartHolder == ItemHolders.none && valueItem.m_CurrentHolder == ItemHolders.hero)
			{
				a.Add(valueItem.m_item);
			}
		}
		if (a.Count == 0)
		{
			if (ev != null)
			{
				ev(0, null);
			}
			return false;
		}
		Packet c = new UseItemsPacket(a);
		ServerHandler.QueuePacketWithCallback(c, ev);
		return true;
	}

	/// <summary>
	/// Empties every equip slot and bag slot without raising any change event.
	/// </summary>
	internal void ClearHolder(ItemHolders hldr)
	{
		for (int i = 0; i < this.EquipSlots.Length; i++)
		{
			this.EquipSlots[i] = null;
		}
		for (int j = 0; j < this.BagSlots.Length; j++)
		{
			this.BagSlots[j] = null;
		}
	}

	internal void ResetItems(List<Item> items)
	{
	}

	/// <summary>
	/// Counts null slots in one half, limited by the character's bag capacity. For example, with 20
	/// slots and capacity 6, bag counts slots 0 to 5 and magic counts slots 10 to 15.
	/// </summary>
	internal int CountFreeSlots(HeroBagFiltr fltr)
	{
		int a = 0;
		int b = this.BagSlots.Length / 2;
		int c = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
		switch (fltr)
		{
		case HeroBagFiltr.bag:
			for (int j = 0; j < b && j < c; j++)
			{
				if (this.BagSlots[j] == null)
				{
					a++;
				}
			}
			break;
		case HeroBagFiltr.magic:
			for (int k = b; k < this.BagSlots.Length && k < b + c; k++)
			{
				if (this.BagSlots[k] == null)
				{
					a++;
				}
			}
			break;
		}
		return a;
	}

	/// <summary>
	/// The item's placeholder picks the half, and constraint caps how many slots of that half are
	/// searched. Returns the first free index, or -1 when the item is null or no slot is free. For
	/// example, with 20 slots, a ring and constraint 4, slots 10 to 13 are searched.
	/// </summary>
	internal int FindFreeSlot(int constraint, Item item)
	{
		if (item == null)
		{
			return -1;
		}
		HeroBagFiltr a = HeroBagFiltr.bag;
		if (item.PlaceHolder == EPlaceHolder.amulet || item.PlaceHolder == EPlaceHolder.boost || item.PlaceHolder == EPlaceHolder.potions || item.PlaceHolder == EPlaceHolder.ring || item.PlaceHolder == EPlaceHolder.discounts)
		{
			a = HeroBagFiltr.magic;
		}
		int b = this.BagSlots.Length / 2;
		switch (a)
		{
		case HeroBagFiltr.bag:
			for (int j = 0; j < b && j < constraint; j++)
			{
				if (this.BagSlots[j] == null)
				{
					return j;
				}
			}
			break;
		case HeroBagFiltr.magic:
			for (int k = b; k < this.BagSlots.Length && k < b + constraint; k++)
			{
				if (this.BagSlots[k] == null)
				{
					return k;
				}
			}
			break;
		}
		return -1;
	}

	/// <summary>
	/// Adds e to the equip or bag event; any other kind is ignored.
	/// </summary>
	internal void SubscribeChanges(EventHandler e, ContainerChangeKind tp)
	{
		switch (tp)
		{
		case ContainerChangeKind.ContainsEquipChanged:
			this.equipChanged = (EventHandler)Delegate.Combine(this.equipChanged, e);
			break;
		case ContainerChangeKind.ContainsBagChanged:
			this.bagChanged = (EventHandler)Delegate.Combine(this.bagChanged, e);
			break;
		}
	}

	internal List<Item> TakeItems(BuyFilter state)
	{
		return this.TakeItemsByState(state, false);
	}

	/// <summary>
	/// Returns the non-null boosts that match the filter: all, bought in the shop, or not bought.
	/// When remove is set, the returned boosts are also dropped. boostItems is rebuilt from the
	/// boosts kept, so null entries disappear on every call.
	/// </summary>
	internal List<Item> TakeItemsByState(BuyFilter state, bool @remove)
	{
		List<Item> a = new List<Item>();
		Dictionary<int, Item> b = new Dictionary<int, Item>();
		int c = 0;
		foreach (KeyValuePair<string, Item> keyValuePair in this.boostItems)
		{
			Item value = keyValuePair.Value;
			if (value == null)
			{
			}
			else
			{
				// Every non-null boost is added here and removed again when it is taken, so b ends
				// up holding only the boosts to keep.
				b.Add(c, value);
				switch (state)
				{
				case BuyFilter.all:
					if (@remove)
					{
						b.Remove(c);
					}
					a.Add(value);
					break;
				case BuyFilter.buy:
					if (value.FromShop)
					{
						if (@remove)
						{
							b.Remove(c);
						}
						a.Add(value);
					}
					break;
				case BuyFilter.old:
					if (!value.FromShop)
					{
						if (@remove)
						{
							b.Remove(c);
						}
						a.Add(value);
					}
					break;
				}
				c++;
			}
		}
		Dictionary<string, Item> d = new Dictionary<string, Item>();
		foreach (KeyValuePair<int, Item> keyValuePair2 in b)
		{
			d.Add(keyValuePair2.Value.Key, keyValuePair2.Value);
		}
		this.boostItems = d;
		return a;
	}

	void CopyItems(Item[] src, Item[] dest)
	{
		// Copies dest.Length elements, so src must be at least as long as dest.
		Array.Copy(src, dest, dest.Length);
	}

	void CopyItems(List<Item> src, List<Item> dest)
	{
		dest.Clear();
		foreach (Item item in src)
		{
			dest.Add(item);
		}
	}

	/// <summary>
	/// An entry matches by reference, or by equal Uid and Key when the Uid is not "0", and only the
	/// first match is cleared. A hit raises the bag event. It also raises the equip event, with the
	/// item in ItemEventArgs, when bEquip is set.
	/// </summary>
	bool RemoveFromArray(Item[] arr, Item it, bool bEquip)
	{
		for (int i = 0; i < arr.Length; i++)
		{
			if (arr[i] != null)
			{
				if (arr[i] == it || (it.Uid != "0" && it.Uid == arr[i].Uid && it.Key == arr[i].Key))
				{
					arr[i] = null;
					if (this.bagChanged != null)
					{
						this.bagChanged(null, null);
					}
					if (this.equipChanged != null && bEquip)
					{
						EventArgs args = new ItemEventArgs(it);
						this.equipChanged(null, args);
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Bag indexes of potions are grouped by key. For each key in dic, that many potions are
	/// cleared, lowest index first. Keys with no potion in the bag are skipped, and the bag event
	/// fires once at the end.
	/// </summary>
	internal void RemovePotions(Dictionary<string, int> dic)
	{
		Dictionary<string, List<int>> a = new Dictionary<string, List<int>>();
		for (int i = 0; i < this.BagSlots.Length; i++)
		{
			Item item = this.BagSlots[i];
			if (item == null)
			{
			}
			else
			{
				if (item.PlaceHolder == EPlaceHolder.potions)
				{
					if (!a.ContainsKey(item.Key))
					{
						a.Add(item.Key, new List<int>());
					}
					a[item.Key].Add(i);
				}
			}
		}
		foreach (KeyValuePair<string, int> keyValuePair in dic)
		{
			if (a.ContainsKey(keyValuePair.Key))
			{
				for (int j = 0; j < keyValuePair.Value; j++)
				{
					this.BagSlots[a[keyValuePair.Key][j]] = null;
				}
			}
		}
		if (this.bagChanged != null)
		{
			this.bagChanged(null, null);
		}
	}

	/// <summary>
	/// Equip removals raise no event. Bag removals happen only with filter none, and they fire the
	/// bag event with the slot, now null, as sender.
	/// </summary>
	internal void RemoveItem(ItemHolders fltr, ItemLocation from, int idx)
	{
		if (World.UseDebugLog)
		{
			Debug.Log("0000 RemoveItem ITEM" + from + " " + idx);
		}
		switch (from)
		{
		case ItemLocation.equip:
			if (idx < this.EquipSlots.Length)
			{
				this.EquipSlots[idx] = null;
			}
			break;
		case ItemLocation.bag:
			if (fltr == ItemHolders.none)
			{
				if (idx < this.BagSlots.Length)
				{
					if (World.UseDebugLog)
					{
						Debug.Log("1111111 RemoveItem ITEM" + from + " " + idx);
					}
					this.BagSlots[idx] = null;
					if (this.bagChanged != null)
					{
						this.bagChanged(this.BagSlots[idx], null);
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Returns the non-null items of the equip slots, or of the bag when the filter is none. Any
	/// other bag filter gives an empty list.
	/// </summary>
	internal List<Item> GetItems(ItemLocation from, ItemHolders filtr)
	{
		List<Item> a = new List<Item>();
		switch (from)
		{
		case ItemLocation.equip:
			for (int i = 0; i < this.EquipSlots.Length; i++)
			{
				if (this.EquipSlots[i] != null)
				{
					a.Add(this.EquipSlots[i]);
				}
			}
			break;
		case ItemLocation.bag:
			if (filtr == ItemHolders.none)
			{
				for (int j = 0; j < this.BagSlots.Length; j++)
				{
					if (this.BagSlots[j] != null)
					{
						a.Add(this.BagSlots[j]);
					}
				}
			}
			break;
		}
		return a;
	}

	/// <summary>
	/// Works like GetItems but keeps only items whose placeholder is in holderList.
	/// </summary>
	internal List<Item> GetItemsByPlaceHolder(ItemLocation from, ItemHolders filtr, List<EPlaceHolder> holderList)
	{
		List<Item> a = new List<Item>();
		switch (from)
		{
		case ItemLocation.equip:
			for (int i = 0; i < this.EquipSlots.Length; i++)
			{
				if (this.EquipSlots[i] != null && holderList.Contains(this.EquipSlots[i].PlaceHolder))
				{
					a.Add(this.EquipSlots[i]);
				}
			}
			break;
		case ItemLocation.bag:
			if (filtr == ItemHolders.none)
			{
				for (int j = 0; j < this.BagSlots.Length; j++)
				{
					if (this.BagSlots[j] != null && holderList.Contains(this.BagSlots[j].PlaceHolder))
					{
						a.Add(this.BagSlots[j]);
					}
				}
			}
			break;
		}
		return a;
	}

	/// <summary>
	/// Returns null for a negative index, an index past the end, or an empty slot.
	/// </summary>
	internal Item GetItemAt(int idx, ItemLocation from)
	{
		if (idx < 0)
		{
			return null;
		}
		switch (from)
		{
		case ItemLocation.equip:
			if (idx < this.EquipSlots.Length)
			{
				return this.EquipSlots[idx];
			}
			break;
		case ItemLocation.bag:
			if (idx < this.BagSlots.Length)
			{
				return this.BagSlots[idx];
			}
			break;
		}
		return null;
	}

	/// <summary>
	/// Stores boost items only, keeping the newest per key, and fires boostsChanged only when
	/// use_change is set. The equip event fires for any argument, including null and non-boost
	/// items.
	/// </summary>
	internal void AddBoostItem(Item it, bool use_change)
	{
		if (it != null && it.PlaceHolder == EPlaceHolder.boost)
		{
			if (!this.boostItems.ContainsKey(it.Key))
			{
				this.boostItems.Add(it.Key, it);
			}
			else
			{
				this.boostItems[it.Key] = it;
			}
			if (ItemInventory.boostsChanged != null && use_change)
			{
				ItemInventory.boostsChanged(null, null);
			}
		}
		if (this.equipChanged != null)
		{
			this.equipChanged(it, null);
		}
	}

	internal Dictionary<string, Item> GetEquipmentItems()
	{
		// Returns the live dictionary, so changes made by the caller reach this inventory.
		return this.equippedPotions;
	}

	/// <summary>
	/// An equipped potion goes into equippedPotions instead of a slot; if its key is already there,
	/// nothing happens. For the bag, the SecondaryHolder decides what happens. A bag item is stored
	/// at idx, and idx -1 is reported as an error. A hero item is switched to the bag holder and
	/// stored at idx. Items with any other holder leave the bag unchanged.
	/// </summary>
	internal void PlaceItem(Item it, ItemLocation to, int idx)
	{
		if (Item.IsPotion(it) && to == ItemLocation.equip)
		{
			if (!this.equippedPotions.ContainsKey(it.Key))
			{
				this.equippedPotions.Add(it.Key, it);
				if (ItemInventory.potionsChanged != null)
				{
					ItemInventory.potionsChanged(null, null);
				}
				if (this.equipChanged != null)
				{
					this.equipChanged(it, null);
				}
			}
			return;
		}
		switch (to)
		{
		case ItemLocation.equip:
			if (idx < this.EquipSlots.Length)
			{
				this.EquipSlots[idx] = it;
				if (it != null)
				{
					// Equipping marks the item as held by the hero, which is what FindHeroItem
					// looks for.
					this.EquipSlots[idx].SecondaryHolder = ItemHolders.hero;
				}
				if (this.equipChanged != null)
				{
					this.equipChanged(it, null);
				}
			}
			break;
		case ItemLocation.bag:
			switch (it.SecondaryHolder)
			{
			case ItemHolders.bag:
				if (idx < this.BagSlots.Length)
				{
					if (idx != -1)
					{
						this.BagSlots[idx] = it;
						if (this.bagChanged != null)
						{
							this.bagChanged(this.BagSlots[idx], null);
						}
					}
					else
					{
						if (World.UseDebugLog)
						{
							Debug.LogError("1. Error: idx == -1 ");
						}
						ErrorReporter.SentFormattedMSG("1. Error: idx == -1", StackTraceUtility.ExtractStackTrace());
					}
				}
				break;
			case ItemHolders.hero:
				it.SecondaryHolder = ItemHolders.bag;
				this.BagSlots[idx] = it;
				if (this.bagChanged != null)
				{
					this.bagChanged(this.BagSlots[idx], null);
				}
				break;
			}
			break;
		}
	}

	internal static void ShowEquipStateDialog(EEquipState state, Item it)
	{
		// Dialog 16 gets the requirement text for this state and item under the "req" key.
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("req", CharacterInfo.GetEquipStateText(state, it));
		Dlg.ShowDialogWindowNGUI(16, dictionary, null);
	}
}
