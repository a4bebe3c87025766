/*
 * Runs the market's buy tab. It fetches listings from the server, sorts them into gold and shroom
 * lists, and shows the list for the ticked currency in a grid of nine fixed slots. itemsByCurrency
 * is static, so listings outlive a single instance, and ApplyMarketData expects both currency
 * keys, which Start adds. Each fetch locks the refresh button for m_UpdateTime seconds while
 * Update counts down on the progress bar. Buying checks funds and bag space, asks for confirmation
 * and sends the purchase, then reloads the listings from the reply and reselects the first filled
 * slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MarketBuyHandler : MonoBehaviour
{
	/// <summary>
	/// Seconds that fetched listings are kept before refresh is allowed again.
	/// </summary>
	private const int m_UpdateTime = 120;
	private float m_Time;

	public InventoryHandler MarketInv = null;
	public RootInventoryHandler RootHeroInventory = null;

	[SerializeField]
	private Transform m_EmptyBuy = null;

	[SerializeField]
	private Transform m_SelectedItem = null;
	
	[SerializeField]
	private Transform m_ItemDesc = null;
	
	[SerializeField]
	private UILabel m_LowestPrice = null;

	/// <summary>
	/// True while a listing request is allowed; OnRefreshClick sends nothing when it is false.
	/// </summary>
	private bool m_NeedRequestItems = true;
	[SerializeField]
	private UIDisableObject m_DisElements = null;
	
	[SerializeField] private UICheckbox m_ChkGold = null;
	[SerializeField] private UICheckbox m_ChkShroo = null;
	
	[SerializeField] private UIButtonColored m_RefreshButton = null;
	[SerializeField] private UIButtonColored m_BuyButton = null;
	[SerializeField] private UIProgressBarColored m_Progress = null;

	public MarketBuyHandler()
	{
		m_NeedRequestItems = true;
	}

	/// <summary>
	/// Keyed by currency; an item priced in both currencies appears in both lists.
	/// </summary>
	internal static Dictionary<Ecurrency, List<ValueItem>> itemsByCurrency = new Dictionary<Ecurrency, List<ValueItem>>();
	
	static public event EventHandler m_UpdateEvnts = null;
	/// <summary>
	/// Raises the static event with null sender and arguments, and does nothing when there are no
	/// subscribers.
	/// </summary>
	static public void UpdateEvnts() {
		if(m_UpdateEvnts != null) {m_UpdateEvnts(null, null);}
	}
	
	void Start()
	{
		if(!itemsByCurrency.ContainsKey(Ecurrency.gold)){itemsByCurrency.Add(Ecurrency.gold, new List<ValueItem>());}
		if(!itemsByCurrency.ContainsKey(Ecurrency.shrooms)){itemsByCurrency.Add(Ecurrency.shrooms, new List<ValueItem>());}

		// The UIDisableObject is taken from the selected-item panel, replacing any value set in
		// the inspector.
		m_DisElements = m_SelectedItem.GetComponent<UIDisableObject>();
		CheckAllMarketItems();

		// Gold is shown unless gold is unticked and shrooms ticked; with neither ticked, the gold
		// list is used.
		Ecurrency currency = Ecurrency.gold;
		if(!m_ChkGold.isChecked)
		{
			if(m_ChkShroo.isChecked) {currency = Ecurrency.shrooms;}
		}

		ItemInventory.FillSlots(MarketInv.transform, itemsByCurrency[currency]);

		SelectFirst();
		// Since m_NeedRequestItems starts true, the first Start always sends a listing request.
		OnRefreshClick();
		
		StartTimer();
	}

	void StartTimer()
	{
		m_NeedRequestItems = true; 
	}
	/// <summary>
	/// Rebuilds the nine-slot lists and refills the grid for the current currency; it runs after
	/// every data change and tab switch.
	/// </summary>
	void StopTimer()
	{
		CheckAllMarketItems();
		if(MarketInv != null)
		{
			Ecurrency currency = Ecurrency.gold;
			if(m_ChkShroo.isChecked && !m_ChkGold.isChecked) {currency = Ecurrency.shrooms;}
			ItemInventory.FillSlots(MarketInv.transform, itemsByCurrency[currency]);
		}
	}
	
	/// <summary>
	/// Both lists are emptied first, so a null sender or a server error leaves the market empty.
	/// </summary>
	internal static void ApplyMarketData(object sender, EventArgs e)
	{
		itemsByCurrency[Ecurrency.gold].Clear();
		itemsByCurrency[Ecurrency.shrooms].Clear();
		if (sender == null) {return;}

		if(sender is ServerErrorResponse) {return;}

		if(!(sender is ArrayList))
		{
			Dictionary<string, object> responseData = (Dictionary<string, object>)sender;
			if(responseData.ContainsKey("vars"))
			{
				responseData = (Dictionary<string, object>)responseData["vars"];
				if(responseData.ContainsKey("market"))
				{
					if(SlotHandler.selectedSlot != null)
					{
						SlotHandler.selectedSlot.ClearSelected();
					}

					// The payload is unwrapped from vars.market; a reply without a market entry
					// leaves both lists empty.
					sender = (ArrayList)responseData["market"];
				}
				else
				{
					itemsByCurrency[Ecurrency.gold].Clear();
					itemsByCurrency[Ecurrency.shrooms].Clear();
					return;
				}
			}
		}

		List<ValueItem> tempIng = new List<ValueItem>();
		List<ValueItem> tempIngS = new List<ValueItem>();
		
		// Each entry holds the item data under item; the holders are copied from the item's
		// primary and secondary holders.
		ArrayList users = (ArrayList)sender;
		for (int i = 0; i < users.Count; ++i) 
		{
			Dictionary<string, object> itemFF = (Dictionary<string, object>)users[i];
			Item it = Item.CreateFromData((Dictionary<string, object>)itemFF["item"], ItemCategory.ingredient, ECategory.invalid);
			ValueItem valueItem = new ValueItem();
			valueItem.m_item = it;
			valueItem.m_StartHolder = it.PrimaryHolder;
			valueItem.m_CurrentHolder = it.SecondaryHolder;

			// Cost[0] is the gold price and Cost[1] the shroom price, and each positive price puts
			// the item in that currency's list.
			if(it.Cost[0] > 0)
			{
				tempIng.Add(valueItem);
			}
			if(it.Cost[1] > 0)
			{
				tempIngS.Add(valueItem);
			}
		}
		
		if(!itemsByCurrency.ContainsKey(Ecurrency.gold)){itemsByCurrency.Add(Ecurrency.gold, tempIng);}
		else{itemsByCurrency[Ecurrency.gold] = tempIng;}

		if(!itemsByCurrency.ContainsKey(Ecurrency.shrooms)){itemsByCurrency.Add(Ecurrency.shrooms, tempIngS);}
		else{itemsByCurrency[Ecurrency.shrooms] = tempIngS;}
	}

	/// <summary>
	/// Merges server listings into a fixed catalogue from GetHardCodeItemStringIndex, so each
	/// currency list ends with nine entries in catalogue order. Example: if the server lists only
	/// i_003 for gold, the gold list holds eight empty placeholders plus, at index 2, the server's
	/// i_003 item.
	/// </summary>
	void CheckAllMarketItems()
	{
		// сделуем накидать все вообще предметы.
		// Создадим дикшенари
		Dictionary<string, ValueItem> dd = new Dictionary<string, ValueItem>();
		// Добавим до имеющиеся
		foreach (ValueItem it in itemsByCurrency[Ecurrency.gold])
		{
			// Dictionary.Add throws on a repeated key, so a list must not hold two items with the
			// same Key.
			dd.Add(it.m_item.Key, it);
		}
		
		List<ValueItem> listValItems = GetHardCodeItemStringIndex();
		
		// Отметим в базовом массиве предметов которые есть
		for(int it = 0; it < listValItems.Count; ++it)
		{
			if(dd.ContainsKey(listValItems[it].m_item.Key))
			{
				ValueItem tempValItem = listValItems[it];
				// Only m_item is taken from the server entry; the placeholder's holder fields are
				// kept.
				tempValItem.m_item = dd[listValItems[it].m_item.Key].m_item;
				listValItems[it] = tempValItem;
			}
		}
		
		itemsByCurrency[Ecurrency.gold] = listValItems;
		

		dd = new Dictionary<string, ValueItem>();
		foreach (ValueItem it in itemsByCurrency[Ecurrency.shrooms])
		{
			dd.Add(it.m_item.Key, it);
		}
		
		listValItems  = GetHardCodeItemStringIndex();
		
		for(int it = 0; it < listValItems.Count; ++it)
		{
			if(dd.ContainsKey(listValItems[it].m_item.Key))
			{
				ValueItem tempValItem = listValItems[it];
				tempValItem.m_item = dd[listValItems[it].m_item.Key].m_item;
				listValItems[it] = tempValItem;
			}
		}
		
		itemsByCurrency[Ecurrency.shrooms] = listValItems;

	}
	
	/// <summary>
	/// Passing true gives the empty state, with the placeholder visible and the description and
	/// price hidden; false reverses it. The price text is cleared either way.
	/// </summary>
	private void DisableSelectedItem(bool show)
	{
		m_DisElements.DisableElements(show);
		m_EmptyBuy.gameObject.SetActiveRecursively(show);
		m_ItemDesc.gameObject.SetActiveRecursively(!show);
		m_LowestPrice.text = string.Empty;
		m_LowestPrice.gameObject.SetActiveRecursively(!show);
	}
	
	void SelectItem(ItemHandler it)
	{
		DisableSelectedItem(false);
		m_SelectedItem.SendMessage("SetItem", it.item);
		CheckLowestPrice(it.item);
	}
	
	void CheckLowestPrice(Item item)
	{
		// mask carries only the ticked currency's price and zero for the other, so FormatCost
		// shows one price. A zero price in that currency shows text 1889 and disables Buy.
		int[] mask = new int[2];
		bool enable = true;
		if(m_ChkGold.isChecked) 
		{
			mask[0] = item.Cost[0];
			enable = mask[0] != 0;
		}else{
			mask[1] = item.Cost[1];
			enable = mask[1] != 0;
		}

		string valuestr = PriceFormatter.FormatCost(mask);
		// The item title replaces &item_name, wrapped in colour tags.
		string text = Locale.GetText(1668).Replace("&item_name", "[feb7b5]" + item.TitleText + "[-]");
		if(enable) 	
		{
			m_LowestPrice.text = text + "\n " + valuestr;
		}
		else 		
		{
			m_LowestPrice.text = Locale.GetText(1889);
		}
		
		m_BuyButton.IsEnable = enable;
	}

	private void OnEnable()
	{
		DisableSelectedItem(true);
	}

	private void OnBuyClick()
	{
		// Nothing happens unless a slot holding an item is selected.
		if(SlotHandler.selectedSlot != null && SlotHandler.selectedSlot.SlotItem != null && SlotHandler.selectedSlot.SlotItem.item != null)
		{
			// Both prices must be covered; the ticked currency only decides which check runs
			// first, and so which missing-funds dialog appears. Gold is compared with Cost[0] and
			// experience with Cost[1].
			if(m_ChkGold.isChecked)
			{
				if(World.GetCharacter().GetGold() < SlotHandler.selectedSlot.SlotItem.item.Cost[0])	{World.ShowMissingFangDialog(SlotHandler.selectedSlot.SlotItem.item.TitleText, IbDialogKind.ib_alch_dealer.ToString());return;}
				if(World.GetCharacter().GetExperience() < SlotHandler.selectedSlot.SlotItem.item.Cost[1]) {World.ShowMissingBatDialog(SlotHandler.selectedSlot.SlotItem.item.TitleText, IbDialogKind.ib_alch_dealer.ToString());return;}
			}
			else
			{
				if(World.GetCharacter().GetExperience() < SlotHandler.selectedSlot.SlotItem.item.Cost[1])	{World.ShowMissingBatDialog(SlotHandler.selectedSlot.SlotItem.item.TitleText, IbDialogKind.ib_alch_dealer.ToString());return;}
				if(World.GetCharacter().GetGold() < SlotHandler.selectedSlot.SlotItem.item.Cost[0]) {World.ShowMissingFangDialog(SlotHandler.selectedSlot.SlotItem.item.TitleText, IbDialogKind.ib_alch_dealer.ToString());return;}
			}

			int bag_ID = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
			int emptySlot = World.GetCharacter().GetInventory().FindFreeSlot(bag_ID, SlotHandler.selectedSlot.SlotItem.item);
			// A result of -1 means the bag has no slot for this item.
			if(emptySlot == -1)
			{
				Dlg.ShowDialogWindowNGUI(DialogsType.no_free_space);
				return;
			}
			
			Dictionary<string, string> tempDict = new Dictionary<string, string>();
			tempDict.Add("item", " \n [feb7b5]" + SlotHandler.selectedSlot.SlotItem.item.TitleText + "[-]");
			Dlg.ShowDialogWindowNGUI(DialogsType.member_buy_ingr_ask, tempDict, BuyItemCallback);
		}
	}
	/// <summary>
	/// The selection is checked again because it may change while the dialog is open; the return
	/// value is always true.
	/// </summary>
	bool BuyItemCallback(object sender, EButton response)
	{
		if(response == EButton.Yes)
		{
			if (SlotHandler.selectedSlot != null && SlotHandler.selectedSlot.SlotItem != null && SlotHandler.selectedSlot.SlotItem.item != null)
			{
				ServerHandler.QueuePacketWithCallback(new BuyMarketItemPacket(SlotHandler.selectedSlot.SlotItem.item.Uid), EventOnBuyAnswer);
			}
		}
		return true;
	}

    void ReconnetCallback(object sender, EventArgs e)
    {
        // Unity's overloaded == reports a destroyed component as null, so callbacks that arrive
        // late stop here.
        if (this == null) return;

        if (sender != null)
        {
            if (sender is ServerErrorResponse)
            {
                ServerErrorResponse error = (ServerErrorResponse)sender;
                if (error != null)
                {
                    // Error 13507 fetches the listings again and 12009 shows the no-space dialog;
                    // other codes are ignored.
                    if (error.ErrorCode == 13507)
                    {
                        ServerHandler.QueuePacketWithCallback(new MarketIndexPacket(), ReconnetItemCallback);
                    }

                    if (error.ErrorCode == 12009)
                    {
                        // Нет места на точном месте
                        Dlg.ShowDialogWindowNGUI(DialogsType.no_free_space);
                    }
                }
                return;
            }
        }
	}

	void EventOnBuyAnswer(object sender, EventArgs e)
	{
		if (this == null) return;

		if (sender != null)
		{
			Dictionary<string, object> responseData = (Dictionary<string, object>)sender;
			if(responseData.ContainsKey("vars"))
			{
				responseData = (Dictionary<string, object>)responseData["vars"];

				// An errorID hands the reply to LoginResponseAction, which reports back through
				// ReconnetCallback.
				if(responseData.ContainsKey("errorID"))
				{
					LoginResponseAction error = new LoginResponseAction(responseData, ReconnetCallback);
					return;
				}
				else
				{
					if(SlotHandler.selectedSlot != null)
					{
						SlotHandler.selectedSlot.ClearSelected();
					}

					if(responseData.ContainsKey("user_item"))
					{
						Dictionary<string, object> users = (Dictionary<string, object>)responseData["user_item"];

						if(users.ContainsKey("user_item"))
						{
							users = (Dictionary<string, object>)users["user_item"];

							ECategory slot = ECategory.ingredient;
							// An e_001 key marks the bought item as an essence rather than an
							// ingredient.
							if(users.ContainsKey("e_001"))
							{
								slot = ECategory.essence;
							}

							ItemCategory map = ItemCategory.count;
							Item item = Item.CreateFromDataOut(users, out map, slot);

							Dictionary<string, string> temp_dict = new Dictionary<string, string>();
							temp_dict.Add("name", item.BuildDescriptionDefault(false,false,false).name);

							Dlg.ShowDialogWindowNGUI(DialogsType.market_item_bought, temp_dict, null);
						}
					}

				    // Listings in the reply replace both lists, and a reply without them empties
				    // both; StopTimer then refills the grid either way.
				    if (responseData.ContainsKey("market"))
				    {
				        var market = (ArrayList) responseData["market"];
				        var e1 = market.Count > 0 ? new EmptyEventArgs() : e;

                        ApplyMarketData(market, e1);
                        StopTimer();
                    }
				    else
				    {
				        itemsByCurrency[Ecurrency.gold].Clear();
				        itemsByCurrency[Ecurrency.shrooms].Clear();

				        StopTimer();
                    }

				    // The inventory is requested afterwards, and its reply flags MarketHandler to
				    // refresh items.
				    ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), MarketItemBuySuccess);
				}
			}

			SelectFirst();
		}
	}
	
	
	void MarketItemBuySuccess(object sender, EventArgs e)
	{
		if(this == null) {return;}
		
		MarketHandler.m_NeedUpdateItems = true;
	}

	void OnRefreshClick()
	{
		if(m_NeedRequestItems)
		{
			ServerHandler.QueuePacketWithCallback(new MarketIndexPacket(), ReconnetItemCallback);
		}
	}
	void ReconnetItemCallback(object sender, EventArgs ev)
	{
		if(this == null) {return;}

		// Resets the countdown, locks refresh and shows the progress bar only if this object is
		// active.
		m_Time = 0;
		ApplyMarketData(sender, ev);
		StopTimer();
		m_NeedRequestItems = false;
		m_RefreshButton.IsEnable = false;
		m_Progress.gameObject.SetActiveRecursively(gameObject.active);

		SelectFirst();
	}
	
	// Фокусируется на первом элементе, чтобы информация не была пустой
	void SelectFirst()
	{
		// Selects the first slot in hierarchy order that holds an item, clears the previous
		// selection and shows the item's details; a grid with no filled slot leaves the selection
		// untouched.
		if(this == null || MarketInv == null) {return;}

		SlotHandler[] childs = MarketInv.transform.GetComponentsInChildren<SlotHandler>();
		if(childs != null && childs.Length > 0)
		{
			for(int i_ch=0;i_ch<childs.Length;++i_ch)
			{
				if(childs[i_ch] != null && childs[i_ch].SlotItem != null && childs[i_ch].SlotItem.item != null)
				{
					childs[i_ch].IsSelected = true;
					if(SlotHandler.selectedSlot != null)
					{
						SlotHandler.selectedSlot.ClearSelected();
					}
					SlotHandler.selectedSlot = childs[i_ch];
					SlotHandler.selectedSlot.IsSelected = true;
					SelectItem(childs[i_ch].SlotItem);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Changing the currency tick refills the grid and re-prices the selected item in the new
	/// currency.
	/// </summary>
	void OnActivate(UICheckbox chk)
	{
		StopTimer();
		if(SlotHandler.selectedSlot != null && SlotHandler.selectedSlot.SlotItem != null && SlotHandler.selectedSlot.SlotItem.item != null)
		{
			CheckLowestPrice(SlotHandler.selectedSlot.SlotItem.item);
		}
	}
	
	void Update()
	{
		m_Time += Time.deltaTime;
		// Устаревли ли предметы
		if(m_Time > m_UpdateTime)
		{
			m_Time = 0;
			StartTimer();
			m_RefreshButton.IsEnable = true;
			m_Progress.gameObject.SetActiveRecursively(false);
		}

		if(m_Progress.gameObject.active)
		{
			m_Progress.SetMaxValue(m_UpdateTime);
			// Example: at m_Time 45.3, the remaining 74.7 seconds truncate to 74, shown as 01:14.
			float time = m_UpdateTime - m_Time;
			m_Progress.SetValue((int)time);
			
			TimeSpan ts1 = new TimeSpan(0,0,(int)time);
			m_Progress.LabelStyle = UIProgressBarColored.ELabelStyle.CustomText;
			m_Progress.CustomText = ts1.Minutes.ToString().PadLeft(2, '0') + ":" + ts1.Seconds.ToString().PadLeft(2, '0');
		}
	}
	
	List<ValueItem> GetHardCodeItemStringIndex()
	{
		List<ValueItem> valueItems = new List<ValueItem>();
		// i runs from 1 to 8 and is padded to keys i_001 through i_008; e_001 is added after the
		// loop, giving nine entries. Key and TextureName share the same string.
		for (int i = 1; i < 9; i++)
		{
			string key = "i_" + i.ToString().PadLeft(3, '0');
			ValueItem valueItem = new ValueItem();
			valueItem.m_item = Item.CreateEmpty();
			valueItem.m_item.TextureName = valueItem.m_item.Key = key;
			valueItem.m_item.PlaceHolder = EPlaceHolder.ingredient;
			valueItem.m_item.SecondaryHolder = ItemHolders.invalid;
			valueItem.m_item.PrimaryHolder = ItemHolders.invalid;
			valueItem.m_item.TitleIds = GetIconFastSlotsIndexByIndex(valueItem.m_item.Key);
			valueItem.m_item.DescriptionId = GetItemIndexByIndex(valueItem.m_item.Key);
			valueItems.Add(valueItem);
		}
		
		string key1 = "e_001";
		ValueItem valueItem1 = new ValueItem();
		valueItem1.m_item = Item.CreateEmpty();
		valueItem1.m_item.TextureName=valueItem1.m_item.Key = key1;
		valueItem1.m_item.PlaceHolder = EPlaceHolder.ingredient;
		valueItem1.m_item.SecondaryHolder = ItemHolders.invalid;
		valueItem1.m_item.PrimaryHolder = ItemHolders.invalid;
		valueItem1.m_item.TitleIds = GetIconFastSlotsIndexByIndex(valueItem1.m_item.Key);
		valueItem1.m_item.DescriptionId = GetItemIndexByIndex(valueItem1.m_item.Key);
		valueItems.Add(valueItem1);
		
		return valueItems;
	}
	/// <summary>
	/// Returns a one-element list for a known key and an empty list otherwise.
	/// </summary>
	List<int> GetIconFastSlotsIndexByIndex(string key)
	{
		var ret = new List<int>();
		switch (key)
		{
			case "e_001" :
				ret.Add((int)TextForMeshID.etext_items_e_001);
				break;
			case "i_001" :
				ret.Add((int)TextForMeshID.etext_items_i_001);
				break;
			case "i_002" :
				ret.Add((int)TextForMeshID.etext_items_i_002);
				break;
			case "i_003" :
				ret.Add((int)TextForMeshID.etext_items_i_003);
				break;
			case "i_004" :
				ret.Add((int)TextForMeshID.etext_items_i_004);
				break;
			case "i_005" :
				ret.Add((int)TextForMeshID.etext_items_i_005);
				break;
			case "i_006" :
				ret.Add((int)TextForMeshID.etext_items_i_006);
				break;
			case "i_007" :
				ret.Add((int)TextForMeshID.etext_items_i_007);
				break;
			case "i_008" :
				ret.Add((int)TextForMeshID.etext_items_i_008);
				break;
		}
		return ret;
	}
	/// <summary>
	/// Returns 0 for an unknown key.
	/// </summary>
	int GetItemIndexByIndex(string key)
	{
		switch (key)
		{
			case "e_001" :
				return (int)TextForMeshID.an_items_tablet;
			case "i_001" :
				return (int)TextForMeshID.an_items_feather_quill;
			case "i_002" :
				return (int)TextForMeshID.an_items_ink;
			case "i_003" :
				return (int)TextForMeshID.an_items_B_sugar;
			case "i_004" :
				return (int)TextForMeshID.an_items_egg;
			case "i_005" :
				return (int)TextForMeshID.an_items_honey;
			case "i_006" :
				return (int)TextForMeshID.an_items_salt;
			case "i_007" :
				return (int)TextForMeshID.an_items_lemon;
			case "i_008" :
				return (int)TextForMeshID.an_items_yeast;
		}
		return 0;
	}
}
