/*
 * Runs the hero screen, where the player moves items between the bag and the hero, drinks potions
 * and uses boosts before the changes reach the server. Drag, double-click and the equip button go
 * through PopHero, AddHero and the AddHero* methods. These record each move in m_HeroItems,
 * m_AppliedPotions and m_AppliedMagicPotions instead of sending it at once. HasHeroChanges reads
 * the three collections, and leaving, expanding or using a boost with pending changes sends them
 * all in one TryMoveHeroItems call. Server answers reload the items, and InitItems rebuilds tabs,
 * tracking lists and hero slots from the character's inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class HeroHandler : BaseScreenHandler
{
	private SpriteAnimationWrapper m_HeroPortraitHandler;
	
	/// <summary>
	/// Item chosen for the equip button. ShowItemDescription sets it only for items not on the
	/// hero, and OnEquipClick clears it after its drop.
	/// </summary>
	private ItemHandler m_ItemCurrent;
	
	public Transform[] Boosts;
	
	/// <summary>
	/// Boost entry waiting for confirmation or for the pending move transaction.
	/// OnBoostTransactionDone sends its use packet and then clears it, and the error dialogs read
	/// its item.
	/// </summary>
	private ItemEntry its_hero;
	
	[SerializeField]
	private UILabel m_HeroName;
	
	[SerializeField]
	private Transform m_PanelSkils;
	
	[SerializeField]
	private UIProgressBarColored m_Expprogress;
	
	[SerializeField]
	private UILabel m_Level;
	
	[SerializeField]
	private Transform[] HeroTabs;
	
	[SerializeField]
	private Transform[] HeroInvTabs;
	
	[SerializeField]
	private UILabel m_BtnEquipLbl;
	
	[SerializeField]
	public RootInventoryHandler RootHeroInventory;
	
	[SerializeField]
	private Transform m_BoostPanel;
	
	[SerializeField]
	private GUISkillHandler m_SkillHandler;
	
	[SerializeField]
	private SkillsUpdateHandler m_SkillsUpdateHandler;
	
	[SerializeField]
	public UILabel labelEmpty;
	
	[SerializeField]
	public UILabel labelItemName;
	
	[SerializeField]
	public UILabel labelItemSkills;
	
	[SerializeField]
	public UILabel labelItemDesc;
	
	[SerializeField]
	public UILabel labelItemCost;
	
	[SerializeField]
	private UITabButton[] BottomTabs;
	
	[SerializeField]
	private UITabButton[] UpperTabs;
	
	[SerializeField]
	private InventoryHandler m_BagHandler;
	
	[SerializeField]
	private InventoryHandler m_MagicHandler;
	
	[SerializeField]
	private BoostPanelHandler m_BostPanel;
	
	[SerializeField]
	private Transform m_HeroSlots;
	
	/// <summary>
	/// Tracked items, each with the holder it started in and the holder it is in now. An entry
	/// whose two holders differ is a pending change for HasHeroChanges.
	/// </summary>
	public List<ValueItem> m_HeroItems;
	
	/// <summary>
	/// Potions applied on this screen and not yet sent; any entry at all counts as a pending
	/// change.
	/// </summary>
	public List<ValueItem> m_AppliedPotions;
	
	/// <summary>
	/// Magic potions applied on this screen, keyed by item key so each key is stored once.
	/// OnTowerRefreshPotions also hands this object to the boost panel.
	/// </summary>
	public Dictionary<string, ValueItem> m_AppliedMagicPotions;
	
	/// <summary>
	/// Id of the last hero tab opened (0, 1 or 2). OnCloseHeroDescriptions uses it to decide
	/// whether the gift box (0) or the hero slots (1) are shown again.
	/// </summary>
	private int m_TypeOfListOpenedByProgress;
	
	[SerializeField]
	public GiftBoxHandler giftBoxHero;
	
	/// <summary>
	/// Double-click moves an item in one step. From the bag it goes to the first hero inventory
	/// that accepts its placeholder, after the same checks as OnEquipClick. From the hero it goes
	/// back to the bag, either into a free slot or, when the bag is full, onto a bag item of the
	/// same placeholder.
	/// </summary>
	private void OnItemDblclick(SlotInventoryArgs e)
	{
		
		if (e == null || e.Slot == null || e.Slot.SlotItem == null || e.Slot.SlotItem.item == null)
		{
			return;
		}
		
		Item item_ = e.Slot.SlotItem.item;
		
		
		// Double-clicks on any screen other than the hero screen are ignored.
		if (World.GetCurrentScreen() == EScreenID.hero)
		{
			switch (e.Inventory.mItemHolder)
			{
				case ItemHolders.bag:
				
				// Blocked items, essences and ingredients cannot be equipped, and no item can be
				// equipped while a hero timer runs.
				if (item_.IsBlocked)
				{
					return;
				}
				
				if (item_.PlaceHolder == EPlaceHolder.essence || item_.PlaceHolder == EPlaceHolder.ingredient)
				{
					return;
				}
				
				if (World.GetCharacter().IsAnyTimerRunning())
				{
					return;
				}
				
				
				
				InventorySlotArgs hh = new InventorySlotArgs();
				
				// Only the first inventory that accepts the placeholder is tried, because the
				// return below ends the method whether or not the item was equipped.
				foreach (InventoryHandler i in RootHeroInventory.InventoryHandlerList)
				{					
					
					if (i.ReciveEquipTypes.Contains(item_.PlaceHolder))
					{
						
						EEquipState state_ = World.GetCharacter().GetEquipState(item_);
						
						// Проверяем на требования по уровню героя
						if (state_ == EEquipState.req_level)
						{	
							ItemInventory.ShowEquipStateDialog(state_, item_);
							return;
						}
						else if (item_.Key == "p_008" || item_.Key == "p_009")
						{							
							if (m_AppliedMagicPotions.ContainsKey(item_.Key))
							{
								ItemInventory.PlayNotEquipSound();
								return;
							}
						}
						
						
						// проверяем на применение библиотеки, которая действует сразу
						if (World.GetCharacter().GetInventory().HasPotionEffect(item_.Key))
						{
							ItemInventory.PlayNotEquipSound();
							return;
						}
						
						// check on library that act immidiatedly
						if (item_.PlaceHolder == EPlaceHolder.boost && World.GetCharacter().GetInventory().IsBoostActive(item_.Key))
						{
							ItemInventory.PlayNotEquipSound();
							return;
						}
						
						// Rings are refused while the hero is at full life.
						if (Item.IsRing(item_) && World.GetCharacter() != null && World.GetCharacter().GetLife() == World.GetCharacter().GetMaxLife())
						{
							ItemInventory.PlayDeniedSound();
							return;
						}
						
						
						// Any state other than possible or req_level ends the method without
						// moving the item.
						if (state_ == EEquipState.possible)
						{
							
							// Активируем параметрз для поиска пустого слота. Включаем поиск в правой панели
							PopHero(e.Slot.SlotItem);
							
							hh.Inventory = i;
							// The drop target is the first SlotHandler found under the accepting
							// inventory.
							hh.Slot = i.transform.GetComponentInChildren<SlotHandler>();
							
							// The item's current position, parent and texture scale are stored on
							// its handler before TryDropTo is called.
							e.Slot.SlotItem.dropPosition = e.Slot.SlotItem.transform.localPosition;
							e.Slot.SlotItem.originalParent = e.Slot.SlotItem.transform.parent;
							e.Slot.SlotItem.slotScale = e.Slot.SlotItem.transform.GetComponentInChildren<UITexture>().transform.localScale;
							
							if (e.Slot.SlotItem.TryDropTo(hh))
							{
								// The equip index is the placeholder's enum value minus one, so a
								// placeholder with value 3 is recorded at equip index 2. Nothing
								// is recorded when the drop fails.
								World.GetCharacter().PlaceItem(item_, ItemLocation.equip, (int)item_.PlaceHolder - 1);
							}
							
							// Clears the selection in every child and disables the equip button,
							// since no item is selected any more.
							base.gameObject.BroadcastMessage("ClearSelected");
							m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
						}
						
						return;
					}
				}
				
				break;
				
				case ItemHolders.hero:
				
				// Activate params for search of an empty slot. Include search in right panel
				
				
				InventorySlotArgs hpp = new InventorySlotArgs();
				
				// Only placeholders the bag accepts can go back to it; any other placeholder falls
				// through to break and nothing happens.
				if (this.m_BagHandler.ReciveEquipTypes.Contains(item_.PlaceHolder))
				{
					// Проверяем hasSlot - показатель наличия пустого слота в инвенатре в зависимости от placeholder предмета
					int slotsCount_ = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
					
					// FindFreeSlot returns the index of a free bag slot, or -1 when the bag has
					// none.
					int counter_ = World.GetCharacter().GetInventory().FindFreeSlot(slotsCount_, item_);
					
					SlotHandler hasSlot = null;
					// With a full bag the item can only swap with a bag item of the same
					// placeholder. The first such item whose equip state is not req_level becomes
					// the target slot.
					if (counter_ == -1)
					{
						bool success = false;
						
						SlotHandler[] buffer = this.m_BagHandler.transform.GetComponentsInChildren<SlotHandler>();
						
						bool get_req_level = false;
						
						for( int i = 0; i < buffer.Length; i++ )
						{
							if (buffer[i].SlotItem != null && buffer[i].SlotItem.item != null && buffer[i].SlotItem.item.PlaceHolder == item_.PlaceHolder)
							{
								// Проверяем на требования по уровню с учетом статистик
								EEquipState state_ = World.GetCharacter().GetEquipState(buffer[i].SlotItem.item);
								
								if (state_ == EEquipState.req_level)
								{
									get_req_level = true;
								}
								else
								{
									success = true;
									get_req_level = false;
									hasSlot = buffer[i];
									break;
								}
								
							}
						}
				
						// When no usable same-placeholder item exists, dialog 48 opens and its
						// Tower button is handled by dlgShowTower.
						if (!success)
						{
								Dlg.ShowDialogWindowNGUI(48, dlgShowTower); 
								
								return;
						}
						
						if(get_req_level)
						{
							get_req_level = false;
							
							Dlg.ShowDialogWindowNGUI(16); // Ошибка требования уровня
							return;
						}
					}
					
					
					// Открываем закладку bag
					m_BagHandler.TabButtonOn();

					// Активируем параметрз для поиска пустого слота. Включаем поиск в правой панели
					PopHero(e.Slot.SlotItem);
					// hpp.Slot stays null when a free slot exists, and is the found
					// same-placeholder slot when the bag is full.
					hpp.Inventory = m_BagHandler;
					hpp.Slot = hasSlot;
					
					e.Slot.SlotItem.dropPosition = e.Slot.SlotItem.transform.localPosition;
					e.Slot.SlotItem.originalParent = e.Slot.SlotItem.transform.parent;
					e.Slot.SlotItem.slotScale = e.Slot.SlotItem.transform.GetComponentInChildren<UITexture>().transform.localScale;
					
					// PlaceItem runs only when a free slot index exists; in the swap case the drop
					// happens but nothing is placed here.
					if (e.Slot.SlotItem.TryDropTo(hpp) && counter_ != -1)
					{
						World.GetCharacter().PlaceItem(item_, ItemLocation.bag, counter_);
		
						UpdateHero();
					}
					
					base.gameObject.BroadcastMessage("ClearSelected");
					m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
					return;
				}
				
				break;
				
			}	
		}
	}

	/// <summary>
	/// On pause, potions applied from the bag go back into free bag slots and the applied list is
	/// emptied.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			bool screenChanged = false;
			foreach (ValueItem v in m_AppliedPotions)
			{
				// A potion with no free slot is not placed, but the Clear below still removes it
				// from the list.
				if (v.m_item.PrimaryHolder == ItemHolders.bag)
				{
					// Перемещаем в сумку
					screenChanged = true;
					
					int slotsCount_ = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
					
					int counter_ = World.GetCharacter().GetInventory().FindFreeSlot(slotsCount_, v.m_item);
					
					if (counter_ != -1)
					{
						World.GetCharacter().GetInventory().PlaceItem(v.m_item, ItemLocation.bag, counter_);
					}
				}
			}
			
			// The hero lists are rebuilt only when at least one bag potion was handled.
			if (screenChanged)
			{
				InitHeroItems(FilterFlags.all);
			}
			m_AppliedPotions.Clear();
		}
	}
	
	/// <summary>
	/// Button handler for the full-bag dialog, and it returns true for every button. The Tower
	/// button first sends any pending changes through GotoWithCheckTransactionEx.
	/// </summary>
	bool dlgShowTower(object sender, EButton bt)
	{
		if (bt == EButton.Tower)
		{
			GotoWithCheckTransactionEx(EScreenID.tower);
		}
		
		return true;
	}
	
	
	// 1. Если изменения состава героя - делаем транзакцию на сервер, 
	//  2 переходим на баззу
	private void GotoWithCheckTransactionEx(EScreenID id)
	{
		// Only pushes a transaction when something moved or a potion was applied; otherwise goes
		// straight to the tower screen. Like OnExpandsOperationEx, this path includes applied
		// magic potions in the list sent.
		if (HasHeroChanges())
		{
			ItemInventory.ResetItems(m_HeroItems);
			
			List<ValueItem> lt = new List<ValueItem>();
			lt.AddRange( m_HeroItems );
			lt.AddRange( m_AppliedPotions );
			
			foreach (KeyValuePair<string, ValueItem> v in m_AppliedMagicPotions)
			{
				lt.Add(v.Value);
			}
			
			ItemInventory.TryMoveHeroItems(lt, TransactionFault);
			
		} 
		else
		{
			World.GoToScreenWithData(EScreenID.tower, new ScreenState());
		}
	}
	
	/// <summary>
	/// Callback that GotoWithCheckTransactionEx passes to TryMoveHeroItems. It requests the
	/// player's items again and moves to the tower screen only after that answer arrives.
	/// </summary>
	private void TransactionFault(object sender, EventArgs e)
	{
		ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), UpdateEquipTransitionSuccess);
	}
	
	private void UpdateEquipTransitionSuccess(object sender, EventArgs e)
	{
		World.GoToScreenWithData(EScreenID.tower, new ScreenState());
	}
	
	/// <summary>
	/// Registered in Start as a listener for equip changes on the character; regroups the shown
	/// skills.
	/// </summary>
	private void OnSkillFullListClick(object sender, EventArgs e)
	{
		if (this != null && m_SkillHandler != null)
		{
			m_SkillHandler.ClusterCurrentSkills();
		}
	}
	
	
	/// <summary>
	/// Puts a boost entry's item back into the first free bag slot and rebuilds the lists. With a
	/// full bag nothing changes.
	/// </summary>
	private void ReturnBoostHero(ItemEntry st)
	{
		int slotsCount_ = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
					
		int counter_ = World.GetCharacter().GetInventory().FindFreeSlot(slotsCount_, st.Item);
		
		if (counter_ != -1)
		{
			World.GetCharacter().GetInventory().PlaceItem(st.Item, ItemLocation.bag, counter_);
			
			InitHeroItems(FilterFlags.all);
		}
	}
	
	
	/// <summary>
	/// Start subscribes the static events, runs the base setup and creates the portrait. It then
	/// shows either the busy panel or the idle pose, and finally sets up the tabs and the
	/// experience bar.
	/// </summary>
	protected override void Start()
	{
		
		MarketBuyHandler.m_UpdateEvnts += OnTowerRefresh;
		
		BoostPanelHandler.m_UpdateBoost += OnTowerRefreshPotions;
		
		base.Start ();
		World.UiRoot.BroadcastMessage("HeroScreen", SendMessageOptions.DontRequireReceiver);

		// OnSkillFullListClick runs whenever the character's equipment changes, and OnDestroy
		// removes it again.
		World.GetCharacter().AddItemsListener(OnSkillFullListClick, ContainerChangeKind.ContainsEquipChanged);
		
		m_HeroPortraitHandler = new SpriteAnimationWrapper( World.GetCharacter(), new Rect( 9.5f, 18.80832f, 25f, 72.91666f), base.transform  );

		GiftBoxHandler.m_Event += onClickGiftBox;
		
		if (giftBoxHero != null)
		{
			giftBoxHero.SetPlayer(World.GetCharacter());
		}
		
		// While any hero timer runs, a panel opens over the screen and the gift box, hero slots
		// and equip button are disabled. OnCloseHeroDescriptions undoes this when the panel
		// closes.
		if (World.GetCharacter().IsAnyTimerRunning())
		{
			GameObject go = World.CreateDialog("GUIInterface/GUIHeroInActivityPanel", ScreenOptions.GetDefault(), false);
			go.transform.parent = base.transform;
			go.transform.localScale = Vector3.one;
			
			HeroActivityPaneHandler.OnClose += OnCloseHeroDescriptions;
			
			m_HeroPortraitHandler.ShowBusyPose();
			
			giftBoxHero.gameObject.SetActiveRecursively(false);
			m_HeroSlots.gameObject.SetActiveRecursively(false);
			m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
		}
		else
		{
			m_HeroPortraitHandler.ShowIdlePose();
		}
		
		
		
		
		m_HeroName.text = World.GetCharacter().GetPlayerName();
		
		// Tab 0 of both the inventory tabs and the hero tabs is selected at startup.
		OnHeroInvTabClick(0);
		
		OnHeroTabClick(0);
	
		m_Level.text = World.GetCharacter().GetLevel().ToString();
		// The bar's maximum is the level's range and its value is the experience gained within the
		// current level.
		m_Expprogress.SetMaxValue(World.GetCharacter().GetLevelRange());
		m_Expprogress.SetValue(World.GetCharacter().GetExperienceInLevel());
		
		World.ToggleTransition(false);

		World.GetCharacter().UpdateStatictics(null);
		
	}
	
	/// <summary>
	/// Unsubscribes itself first, so it runs once for each busy panel. It then refreshes the
	/// portrait and the skill buttons and shows again the controls of the tab that was open.
	/// </summary>
	private void OnCloseHeroDescriptions(object sender, EventArgs e)
	{		
		HeroActivityPaneHandler.OnClose -= OnCloseHeroDescriptions;
		
		m_HeroPortraitHandler.Refresh();
		
		m_SkillsUpdateHandler.SendMessage("CheckEnableBtns");
		
		// Set visibility
		if (m_TypeOfListOpenedByProgress == 0)
		{		
			giftBoxHero.gameObject.SetActiveRecursively(true);
		}
		if (m_TypeOfListOpenedByProgress == 1)
		{		
			m_HeroSlots.gameObject.SetActiveRecursively(true);
			m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = true;
		}
	}
	
	/// <summary>
	/// The check relies on Unity's null comparison, which is true once the component is destroyed,
	/// so no rebuild runs on a closed screen.
	/// </summary>
	private void UpdateItemsByQuest()
	{
		if (this == null)
			return;
		
		InitItems();
	}
	
	/// <summary>
	/// Answer to a UseItemsPacket. Error 12015 opens a named item dialog built from the response
	/// data, using the pending boost's item when there is one. Error 12003 only plays a sound. In
	/// every case the tracking lists are emptied, the spinner lock is set and the items are
	/// requested again; InitItems releases the lock.
	/// </summary>
	private void OnUseItemsAnswer(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		if (sender is ServerErrorResponse)
		{
			ServerErrorResponse answer = (ServerErrorResponse)sender;
			
			if (answer.ErrorCode == 12015)
			{
				ItemTitleInfo info = (ItemTitleInfo)answer.Data;
				info.Mode = UseMode.use;
				info.Callback = OnItemUseDialogClosed;
				
				if (its_hero != null)
				{
					info.item = its_hero.Item;
				}
				
				World.GetCharacter().AddItemsLoaded(OnItemsReloaded);
				ItemInventory.ShowNamedDialog(info);
			}
			
			if (answer.ErrorCode == 12003)
			{
				ItemInventory.PlayNotEquipSound();
			}
		}
		
		if (World.UseDebugLog)
		{
			Debug.Log(" CLEAR  ITEMS " + m_AppliedPotions.Count);
		}
		
		m_HeroItems.Clear();
		m_AppliedPotions.Clear();
		
		World.RegisterLoadedAssetKey("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetState("LOCK_OnItemsFromServer", true);
		
		// The reload rebuilds the screen along two paths: OnItemsReloaded through the character's
		// loaded event, and OnPlayerItemsLoaded through the packet callback.
		World.GetCharacter().AddItemsLoaded(OnItemsReloaded);
		ServerHandler.QueuePacketWithCallback(new PlayerItemsPacket(), OnPlayerItemsLoaded);
	}
	
	/// <summary>
	/// Removes itself before the destroyed check, so the listener does not stay on the character
	/// after the screen is gone.
	/// </summary>
	private void OnItemsReloaded(object sender, EventArgs e)
	{
		World.GetCharacter().RemoveItemsLoaded(OnItemsReloaded);
		
		if (this == null)
			return;
		
		m_SkillHandler.ClusterCurrentSkills();
		InitItems();
	}
	
	private void OnPlayerItemsLoaded(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		InitItems();
	}
	
	/// <summary>
	/// Runs once pending changes are sent on leaving. It asks for a fresh item list and goes back
	/// without waiting for the answer.
	/// </summary>
	private void OnTransactionDoneGoBack(object sender, EventArgs e)
	{
		ServerHandler.QueuePacket(new PlayerItemsPacket());
		World.GoBackScreen();
	}
	
	private void OnSuccessItemMovedCommand(object sender, EventArgs e)
	{
		ServerHandler.QueuePacket(new PlayerItemsPacket());
	}
	
	/// <summary>
	/// Changes are pending when any tracked item is not where it started, or when any potion or
	/// magic potion was applied. Example: an item with start holder hero and current holder bag
	/// makes this true. Moving it back to the hero makes AddHero drop its entry, and this turns
	/// false again if nothing was applied.
	/// </summary>
	internal bool HasHeroChanges()
	{
		foreach (ValueItem v in m_HeroItems)
		{
			if (v.m_StartHolder != v.m_CurrentHolder)
			{
				return true;
			}
		}
		
		if (m_AppliedPotions.Count > 0)
		{
			return true;
		}
		
		if (m_AppliedMagicPotions.Count > 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Handler for the back confirmation. It sends pending changes and goes back once they are
	/// done, or goes back at once when there are none; it returns true in all cases.
	/// </summary>
	private bool OnBackConfirmed(object sender, EButton e)
	{
		if (HasHeroChanges())
		{
			OnExpandsOperationEx(OnTransactionDoneGoBack);
		}
		else
		{
			World.GoBackScreen();
		}
		
		return true;
	}
	
	/// <summary>
	/// Pending moves must reach the server before the boost is used. With changes, all moves are
	/// sent and OnBoostTransactionDone sends the use packet afterwards. Without changes, the use
	/// packet goes out at once.
	/// </summary>
	private void ApplyBoostWithTransaction(ItemEntry st)
	{
		if (HasHeroChanges())
		{
			ItemInventory.ResetItems(m_HeroItems);
			
			List<ValueItem> lt = new List<ValueItem>();
			lt.AddRange( m_HeroItems );
			lt.AddRange( m_AppliedPotions );
			
			Dictionary<string, ValueItem> magic = new Dictionary<string, ValueItem>();
			
			// Each magic potion is marked as being on the hero before the send, and the dictionary
			// is replaced by a new one holding these updated values under the same keys.
			foreach (KeyValuePair<string, ValueItem> kvp in m_AppliedMagicPotions)
			{
				ValueItem v = kvp.Value;
				v.m_CurrentHolder = ItemHolders.hero;
				magic.Add(kvp.Key, v);
				lt.Add(v);
			}
			
			m_AppliedMagicPotions = magic;
			// its_hero keeps the boost until the transaction callback runs.
			its_hero = st;
			
			ItemInventory.TryMoveHeroItems(lt, OnBoostTransactionDone);
		}
		else
		{
			List<Item> items = new List<Item>();
			items.Add(st.Item);
			
			Packet packet = new UseItemsPacket(items);
			ServerHandler.QueuePacketWithCallback(packet, OnUseItemsAnswer);
		}
	}
	
	/// <summary>
	/// Callback of the move transaction started for a boost. A null or int sender counts as
	/// success, and the stored boost is then used. Any other sender ends the boost with the same
	/// error handling as OnUseItemsAnswer. its_hero is cleared on both paths.
	/// </summary>
	private void OnBoostTransactionDone(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		if (sender != null && !(sender is int))
		{
			if (sender is ServerErrorResponse)
			{
				ServerErrorResponse answer = (ServerErrorResponse)sender;
				
				if (answer.ErrorCode == 12015)
				{
					ItemTitleInfo info = (ItemTitleInfo)answer.Data;
					info.Mode = UseMode.use;
					info.Callback = OnItemUseDialogClosed;
					
					if (its_hero != null)
					{
						info.item = its_hero.Item;
					}
					
					World.GetCharacter().AddItemsLoaded(OnItemsReloaded);
					ItemInventory.ShowNamedDialog(info);
				}
				
				if (answer.ErrorCode == 12003)
				{
					ItemInventory.PlayNotEquipSound();
				}
			}
			
			its_hero = null;
			return;
		}
		
		if (its_hero != null)
		{
			List<Item> items = new List<Item>();
			items.Add(its_hero.Item);
			
			Packet packet = new UseItemsPacket(items);
			ServerHandler.QueuePacketWithCallback(packet, OnUseItemsAnswer);
		}
		
		its_hero = null;
	}
	
	/// <summary>
	/// Runs when the named item dialog closes: removes the reload listener and rebuilds the items.
	/// </summary>
	private void OnItemUseDialogClosed(object sender, EventArgs e)
	{
		World.GetCharacter().RemoveItemsLoaded(OnItemsReloaded);
		InitItems();
	}
	
	/// <summary>
	/// Expand goes to the tower screen, sending any pending changes first.
	/// </summary>
	private void OnExpandClick()
	{
		if (HasHeroChanges())
		{
			OnExpandsOperationEx(OnExpandAfterQueryItemsFromServer);
		}
		else
		{
			World.GoToScreenWithData(EScreenID.tower, new ScreenState());
		}
	}
	
	private void OnExpandAfterQueryItemsFromServer(object sender, EventArgs e)
	{
		World.GoToScreenWithData(EScreenID.tower, new ScreenState());
	}
	
	/// <summary>
	/// Rebuilds the whole screen from the character's inventory. Both inventory tabs get
	/// bag-capacity locks and are hidden while the first hero tab is active. The tracking lists are
	/// rebuilt, the hero slots and boost panel are filled, and the spinner lock set by
	/// OnUseItemsAnswer is released.
	/// </summary>
	private void InitItems()
	{
		UpdateInventoryAs(HeroInvTabs[0], ItemHolders.bag);
		UpdateInventoryAs(HeroInvTabs[1], ItemHolders.bag);
		
		if (HeroTabs[0].gameObject.active)
		{
			HeroInvTabs[0].gameObject.SetActiveRecursively(false);
			HeroInvTabs[1].gameObject.SetActiveRecursively(false);
		}
		
		InitHeroItems(FilterFlags.all);
		PickupItemsFromState();
		
		World.RemoveLoadedAssetKey("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetState("LOCK_OnItemsFromServer", false);
	}
	
	/// <summary>
	/// Rebuilds tracking from the character's bag items. Each flag in st gives its collection a
	/// fresh instance, but without the hero flag m_HeroItems is kept and the bag items are appended
	/// to it. Equipment placeholders, ingredients and essences go to the first inventory tab;
	/// amulets, rings, potions, boosts and discounts go to the second; any other placeholder is
	/// left out.
	/// </summary>
	private void InitHeroItems(FilterFlags st)
	{
		if (this == null)
			return;
		
		if ((st & FilterFlags.hero) != 0)
		{
			m_HeroItems = new List<ValueItem>();
		}
		
		if ((st & FilterFlags.potions) != 0)
		{
			m_AppliedPotions = new List<ValueItem>();
		}
		
		if ((st & FilterFlags.magic_potions) != 0)
		{
			m_AppliedMagicPotions = new Dictionary<string, ValueItem>();
		}
		
		List<Item> bagItems = World.GetCharacter().GetInventory().GetItems(ItemLocation.bag, ItemHolders.bag);
		
		List<ValueItem> equipItems = new List<ValueItem>();
		List<ValueItem> magicItems = new List<ValueItem>();
		
		foreach (Item item in bagItems)
		{
			// The current holder is taken from SecondaryHolder and the start holder from
			// PrimaryHolder, the same fields PopHero and AddHero write.
			ValueItem v = new ValueItem();
			v.m_CurrentHolder = item.SecondaryHolder;
			v.m_StartHolder = item.PrimaryHolder;
			v.m_item = item;
			
			switch (item.PlaceHolder)
			{
				case EPlaceHolder.amulet:
					magicItems.Add(v);
					break;
				case EPlaceHolder.ring:
					magicItems.Add(v);
					break;
				case EPlaceHolder.potions:
					magicItems.Add(v);
					break;
				case EPlaceHolder.boost:
					magicItems.Add(v);
					break;
				case EPlaceHolder.weapon:
					equipItems.Add(v);
					break;
				case EPlaceHolder.armor:
					equipItems.Add(v);
					break;
				case EPlaceHolder.helmet:
					equipItems.Add(v);
					break;
				case EPlaceHolder.shield:
					equipItems.Add(v);
					break;
				case EPlaceHolder.ingredient:
					equipItems.Add(v);
					break;
				case EPlaceHolder.essence:
					equipItems.Add(v);
					break;
				case EPlaceHolder.discounts:
					magicItems.Add(v);
					break;
			}
		}
		
		bagItems.Clear();
		
		m_HeroItems.AddRange(equipItems);
		ItemInventory.InitHeroItems(HeroInvTabs[0], equipItems);
		
		m_HeroItems.AddRange(magicItems);
		ItemInventory.InitHeroItems(HeroInvTabs[1], magicItems);
	}
	
	/// <summary>
	/// Sets the item's holders from its handler, drops the first matching tracking entry found from
	/// the end, adds the item to the character's bag and refreshes the portrait and skills. The
	/// double-click and equip flows call it before TryDropTo.
	/// </summary>
	internal void PopHero(ItemHandler it)
	{
		it.item.PrimaryHolder = it.StartHolder;
		it.item.SecondaryHolder = it.CurrHolder;
		
		if (World.UseDebugLog)
		{
			Debug.Log("-------------------   Hero PopHero  1 ");
		}
		
		if (m_HeroItems != null)
		{
			for (int i = m_HeroItems.Count - 1; i >= 0; i--)
			{
				if (m_HeroItems[i].m_item == it.item)
				{
					m_HeroItems.RemoveAt(i);
					break;
				}
			}
		}
		
		World.Instance.Character.AddBagItem(it.item);
		UpdateHero();
	}
	
	/// <summary>
	/// Portrait and skill list are refreshed together after each change to what the hero wears.
	/// </summary>
	private void UpdateHero()
	{
		m_HeroPortraitHandler.Refresh();
		m_SkillHandler.ClusterCurrentSkills();
	}
	
	/// <summary>
	/// Receives ItemHandlerPair messages, such as the one AddHeroPotions sends upwards. A take-on
	/// item is removed from the character and a take-off item is added to its bag. A swap does
	/// both, and a pair with neither changes nothing.
	/// </summary>
	private void EquipIsChanged(ItemHandlerPair ei)
	{
		if (ei.m_takeOff == null && ei.m_takeOn == null)
		{
			return;
		}
		
		if (ei.m_takeOff == null && ei.m_takeOn != null)
		{
			World.GetCharacter().RemoveItem(ei.m_takeOn.item);
		}
		else if (ei.m_takeOff != null && ei.m_takeOn == null)
		{
			World.GetCharacter().AddBagItem(ei.m_takeOff.item);
		}
		else if (ei.m_takeOff != null && ei.m_takeOn != null)
		{
			if (World.UseDebugLog)
			{
				Debug.LogError("REMOVE---" + ei.m_takeOff.item.Key + " equip=" + ei.m_takeOn.item.Key);
			}
			
			World.GetCharacter().AddBagItem(ei.m_takeOff.item);
			World.GetCharacter().RemoveItem(ei.m_takeOn.item);
		}
		
		m_SkillHandler.ClusterCurrentSkills();
		m_HeroPortraitHandler.Refresh();
	}
	
	/// <summary>
	/// When an item that started on the hero comes back to the hero, its tracking entries are
	/// removed, so it no longer counts as a change. Any other arrival is tracked once, unless it is
	/// already listed or, back where it started, already sits in the bag.
	/// </summary>
	internal void AddHero(ItemHandler it)
	{
		if (World.UseDebugLog)
		{
			Debug.Log("------------add hero" + it.StartHolder + " " + it.CurrHolder);
		}
		
		it.item.PrimaryHolder = it.StartHolder;
		it.item.SecondaryHolder = it.CurrHolder;
		
		// An item returned to the hero where it started has every entry with its Uid and matching
		// start holder dropped.
		if (it.StartHolder == it.CurrHolder && it.CurrHolder == ItemHolders.hero)
		{
			for (int i = m_HeroItems.Count - 1; i >= 0; i--)
			{
				if (m_HeroItems[i].m_item.Uid == it.item.Uid)
				{
					if (m_HeroItems[i].m_item.PrimaryHolder == it.StartHolder)
					{
						m_HeroItems.RemoveAt(i);
					}
				}
			}
		}
		else if (m_HeroItems != null)
		{
			ValueItem v = new ValueItem();
			v.m_item = it.item;
			v.m_CurrentHolder = it.item.SecondaryHolder;
			v.m_StartHolder = it.item.PrimaryHolder;
			
			// Matching is by reference, so a second arrival of the same item is not tracked twice.
			bool alreadyPresent = false;
			for (int i = 0; i < m_HeroItems.Count; i++)
			{
				if (m_HeroItems[i].m_item == it.item)
				{
					alreadyPresent = true;
					break;
				}
			}
			
			// An item back in its start holder that is already in the bag is not tracked.
			if (!alreadyPresent && v.m_StartHolder == v.m_CurrentHolder)
			{
				alreadyPresent = World.GetCharacter().GetInventory().GetItems(ItemLocation.bag, ItemHolders.bag).Contains(v.m_item);
			}
			
			if (!alreadyPresent)
			{
				m_HeroItems.Add(v);
				
				// An item that starts and ends in the bag is also placed at a free bag slot. With
				// no free slot, the method returns before the button and portrait updates, but the
				// entry stays tracked.
				if (v.m_item.PrimaryHolder == ItemHolders.bag && v.m_item.SecondaryHolder == ItemHolders.bag)
				{
					int slotsCount_ = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
					int counter_ = World.GetCharacter().GetInventory().FindFreeSlot(slotsCount_, v.m_item);
					
					if (counter_ == -1)
					{
						return;
					}
					
					World.GetCharacter().GetInventory().PlaceItem(v.m_item, ItemLocation.bag, counter_);
				}
			}
		}
		
		m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
		UpdateHero();
	}
	
	/// <summary>
	/// Drinking a potion tracks it in m_AppliedPotions and sends it upwards as a take-on pair, so
	/// EquipIsChanged removes the item from the character. When the list is null nothing is tracked
	/// or sent, but the skills are still regrouped.
	/// </summary>
	internal void AddHeroPotions(ItemHandler it)
	{
		it.item.PrimaryHolder = it.StartHolder;
		it.item.SecondaryHolder = it.CurrHolder;
		
		if (m_AppliedPotions != null)
		{
			ValueItem v = new ValueItem();
			v.m_item = it.item;
			v.m_CurrentHolder = it.item.SecondaryHolder;
			v.m_StartHolder = it.item.PrimaryHolder;
			
			m_AppliedPotions.Add(v);
			
			ItemHandlerPair pair = new ItemHandlerPair();
			pair.m_takeOff = null;
			pair.m_takeOn = it;
			
			base.gameObject.SendMessageUpwards("EquipIsChanged", pair);
		}
		
		m_SkillHandler.ClusterCurrentSkills();
	}
	
	/// <summary>
	/// Discounts are used at once: the use packet is sent outside the pending transaction, and its
	/// answer goes to OnUseItemsAnswer.
	/// </summary>
	internal void AddHeroMagicDiscount(ItemHandler it)
	{
		World.PlayFx("ui_drink");
		
		List<Item> items = new List<Item>();
		items.Add(it.item);
		
		ServerHandler.QueuePacketWithCallback(new UseItemsPacket(items), OnUseItemsAnswer);
	}
	
	/// <summary>
	/// After a discount, requests the items again; OnDiscountItemsLoaded then rebuilds the screen
	/// and asks for dealer prices.
	/// </summary>
	private void OnDiscountApplied(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		PlayerItemsPacket packet = new PlayerItemsPacket();
		ServerHandler.QueuePacketWithCallback(packet, OnDiscountItemsLoaded);
	}
	
	private void OnDiscountItemsLoaded(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		InitItems();
		
		Packet packet = new DealerPricesPacket();
		ServerHandler.QueuePacket(packet);
	}
	
	/// <summary>
	/// Applies a magic potion locally. Items with the two keys checked first are refused while
	/// their key is already stored. A potion whose effect is already on the character is refused
	/// with a sound. Otherwise the potion is stored by key for the next transaction, and the boost
	/// panel is told to show it.
	/// </summary>
	internal void AddHeroMagicPotions(ItemHandler it)
	{
		it.item.PrimaryHolder = it.StartHolder;
		it.item.SecondaryHolder = it.CurrHolder;
		
		if (it.item.Key == "p_008" || it.item.Key == "p_009")
		{
			if (m_AppliedMagicPotions.ContainsKey(it.item.Key))
			{
				ItemInventory.PlayNotEquipSound();
				return;
			}
		}
		
		if (World.GetCharacter().GetInventory().HasPotionEffect(it.item.Key))
		{
			ItemInventory.PlayNotEquipSound();
			return;
		}
		
		World.PlayFx("ui_drink");
		
		ValueItem v = new ValueItem();
		v.m_item = it.item;
		v.m_CurrentHolder = it.item.SecondaryHolder;
		v.m_StartHolder = it.item.PrimaryHolder;
		
		if (m_AppliedMagicPotions != null && !m_AppliedMagicPotions.ContainsKey(it.item.Key))
		{
			m_AppliedMagicPotions.Add(it.item.Key, v);
		}
		
		m_BostPanel.gameObject.SendMessage("AddMagic");
		m_SkillHandler.ClusterCurrentSkills();
	}
	
	/// <summary>
	/// Using a boost needs confirmation: the item is kept in its_hero and a use dialog opens,
	/// answered by OnBoostDialogResult.
	/// </summary>
	internal void AddHeroBoosts(ItemHandler it)
	{
		its_hero = new ItemEntry(it.item, true);
		its_hero.Handler = it;
		its_hero.Item = it.item;
		
		ItemInventory.ShowItemUseDialog(OnBoostDialogResult, its_hero);
	}
	
	/// <summary>
	/// Ok restores the item's holders from its handler and starts the boost use. Any other button
	/// puts the item back through AddHero and rebuilds the hero and boost lists. Senders that are
	/// not an ItemEntry are ignored, and the method returns true in all cases.
	/// </summary>
	private bool OnBoostDialogResult(object sender, EButton bt)
	{
		if (sender != null && sender is ItemEntry)
		{
			ItemEntry entry = (ItemEntry)sender;
			
			if (bt == EButton.Ok)
			{
				entry.Handler.item.PrimaryHolder = entry.Handler.StartHolder;
				entry.Handler.item.SecondaryHolder = entry.Handler.CurrHolder;
				
				ApplyBoostWithTransaction(entry);
			}
			else
			{
				AddHero(entry.Handler);
				InitHeroItems(FilterFlags.hero | FilterFlags.boost);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Use callback where a null sender means success and triggers an item reload; a non-null
	/// sender is only logged.
	/// </summary>
	private void dlgOKOnUseBoost(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		if (sender != null)
		{
			if (World.UseDebugLog)
			{
				Debug.LogError("OnUseBoost sender != null ");
			}
		}
		else
		{
			ServerHandler.QueuePacket(new PlayerItemsPacket());
		}
		
	}
	
	
	
	/// <summary>
	/// Entry point that rebuilds all items through InitItems.
	/// </summary>
	internal void Init()
	{	
		InitItems();
	}
	
	/// <summary>
	/// Empty handler passed to AppendError as its second callback.
	/// </summary>
	private void OnBackBtnClick(object sender, EventArgs e)
	{
	}
	
	/// <summary>
	/// Confirmation handler registered by OnHeroTabClick. On Ok or Yes with pending changes, the
	/// changes are sent and the screen goes back once they are done; otherwise nothing happens.
	/// </summary>
	private bool OnBackChechCurState(object sender, EButton bt)
	{
		if (bt == EButton.Ok || bt == EButton.Yes)
		{
			if (HasHeroChanges())
			{
				OnExpandsOperationEx(OnTransactionDoneGoBack);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Switches the hero page to 0, 1 or 2. A page is toggled only when its active state differs
	/// from the wanted one, so an already shown page is not reset. Opening page 1 always selects
	/// the first upper tab and hides the second inventory tab. Page 2 also shows the skill panel
	/// and repositions its children.
	/// </summary>
	private void OnHeroTabClick(int id)
	{
		m_TypeOfListOpenedByProgress = id;
		
		m_SkillsUpdateHandler.AppendError(OnBackChechCurState, OnBackBtnClick);
		
		
		NGUITools.SetActiveTransform(HeroTabs, id); // HeroTabs - page of equip and page of skils
		
		// While a timer runs, the hero slots, the equip button and, on page 0, the gift box stay
		// hidden.
		if (World.GetCharacter().IsAnyTimerRunning())
		{
			m_HeroSlots.gameObject.SetActiveRecursively(false);
			m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
		}
		
		// From sign of activity
		if (id == 0 && World.GetCharacter().IsAnyTimerRunning())
		{
			giftBoxHero.gameObject.SetActiveRecursively(false);
		}

		
		if (HeroTabs[0].gameObject.active != (id == 0))
		{
			HeroTabs[0].gameObject.SetActiveRecursively(id == 0);
		}
		
		if (HeroTabs[1].gameObject.active != (id == 1))
		{
			HeroTabs[1].gameObject.SetActiveRecursively(id == 1);
			
			HeroInvTabs[1].gameObject.SetActiveRecursively(false);
			UpperTabs[0].isSelected = true;
			UpperTabs[1].isSelected = false;
			
			
			if (World.GetCharacter().IsAnyTimerRunning())
			{
				m_HeroSlots.gameObject.SetActiveRecursively(false);
			}
		}
		
		if( id == 1 ){
			
			UpperTabs[0].isSelected = true;
			UpperTabs[1].isSelected = false;
			HeroInvTabs[1].gameObject.SetActiveRecursively(false);
		}
		
		if (HeroTabs[2].gameObject.active != (id == 2))
		{
			HeroTabs[2].gameObject.SetActiveRecursively(id == 2);
			m_PanelSkils.gameObject.SetActiveRecursively(id == 2);

			HeroTabs[2].gameObject.SendMessage("Reposition");
			
		}
		
		base.gameObject.BroadcastMessage("ClearSelected", SendMessageOptions.DontRequireReceiver);
	}
	
	// Переключение закладок на в списке вещей героя
	private void OnHeroInvTabClick(int id) // коммутация inventory bag == sumka or inventory heroes
	{
		// Switching the inventory tab clears every selection and shows the empty label, so the
		// equip button stays disabled until a new item is chosen.
		NGUITools.SetActiveTransform(HeroInvTabs, id);
		World.UiRoot.BroadcastMessage("ClearSelected");
		HideEmptyLbl(false);
		
		m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
	}
	
	/// <summary>
	/// Equip button handler: moves m_ItemCurrent to the first hero inventory that accepts its
	/// placeholder. The checks run in order: level requirement (dialog), the two once-per-key
	/// potions, an active potion effect, an active boost, and full life for items with the potions
	/// placeholder that are not potions. Unlike the double-click path, any state other than
	/// req_level goes on to the drop. m_ItemCurrent is cleared whatever TryDropTo returns.
	/// </summary>
	private void OnEquipClick()
	{
		if (m_ItemCurrent != null)
		{
			InventorySlotArgs hh = new InventorySlotArgs();
			
			
			
			foreach (InventoryHandler i in RootHeroInventory.InventoryHandlerList)
			{
				if (i.ReciveEquipTypes.Contains(m_ItemCurrent.item.PlaceHolder))
				{
					// Проверяем на требования по уровню героя
					EEquipState state_ = World.GetCharacter().GetEquipState(m_ItemCurrent.item);
				
					if (state_ == EEquipState.req_level)
					{
						
						ItemInventory.ShowEquipStateDialog(state_, m_ItemCurrent.item);
						return;
					}
					else if (m_ItemCurrent.item.Key == "p_008" || m_ItemCurrent.item.Key == "p_009")
					{							
						if (m_AppliedMagicPotions.ContainsKey(m_ItemCurrent.item.Key))
						{
							ItemInventory.PlayNotEquipSound();
							return;
						}
					}
					
					
					// проверяем на применение библиотеки, которая действует сразу
					if (World.GetCharacter().GetInventory().HasPotionEffect(m_ItemCurrent.item.Key))
					{
						ItemInventory.PlayNotEquipSound();
						return;
					}
					
					// check on library that act immidiatedly
					if (World.GetCharacter().GetInventory().IsBoostActive(m_ItemCurrent.item.Key))
					{
						ItemInventory.PlayNotEquipSound();
						return;
					}
					
					if (m_ItemCurrent.item.PlaceHolder == EPlaceHolder.potions && !Item.IsPotion(m_ItemCurrent.item) && World.GetCharacter() != null && World.GetCharacter().GetLife() == World.GetCharacter().GetMaxLife())
					{
						ItemInventory.PlayDeniedSound();
						return;
					}
					
					
					// CheckRest runs for every placeholder except discounts and boosts.
					if (!(m_ItemCurrent.item.PlaceHolder == EPlaceHolder.discounts || m_ItemCurrent.item.PlaceHolder == EPlaceHolder.boost))
					{
						World.GetCharacter().GetInventory().CheckRest(m_ItemCurrent.item);
					}
					
					PopHero(m_ItemCurrent);
					hh.Inventory = i;
					hh.Slot = i.transform.GetComponentInChildren<SlotHandler>();
					
					m_ItemCurrent.dropPosition = m_ItemCurrent.transform.localPosition;
					m_ItemCurrent.originalParent = m_ItemCurrent.transform.parent;
					m_ItemCurrent.slotScale = m_ItemCurrent.transform.GetComponentInChildren<UITexture>().transform.localScale;
					
					m_ItemCurrent.TryDropTo(hh);
					m_ItemCurrent = null;
					
					base.gameObject.BroadcastMessage("ClearSelected");
					m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
						
					return;
				}
			}	
		}
	}

	
	/// <summary>
	/// Gift box click, registered on the static GiftBoxHandler event. AppendError gets
	/// dlgCheckChanges as confirmation and dlgStayAndSave as the other callback, and its result is
	/// returned to the event.
	/// </summary>
	private bool onClickGiftBox()
	{
		return m_SkillsUpdateHandler.AppendError(dlgCheckChanges, dlgStayAndSave);
	}
	
	/// <summary>
	/// The confirmation just clicks the gift box, the same as the other callback.
	/// </summary>
	private bool dlgCheckChanges(object sender, EButton e)
	{
		dlgStayAndSave(null, null);
		return true;
	}

	private void dlgStayAndSave(object sender, EventArgs e)
	{
		if (giftBoxHero)
			giftBoxHero.TriggerClick();
	}
	
	/// <summary>
	/// Static event handlers are removed so they stop calling into a destroyed screen. The gift box
	/// handler is removed before the character check. The other handlers, the temporary discount
	/// reset and the portrait cleanup run only while a character exists.
	/// </summary>
	private void OnDestroy()
	{
		GiftBoxHandler.m_Event -= onClickGiftBox;
		
		if (World.GetCharacter() == null)
			return;
		
		World.GetCharacter().GetInventory().m_TempDiscount = null;
		
		MarketBuyHandler.m_UpdateEvnts -= OnTowerRefresh;
		BoostPanelHandler.m_UpdateBoost -= OnTowerRefreshPotions;

		HeroActivityPaneHandler.OnClose -= OnCloseHeroDescriptions;
		
		if (World.GetCharacter() != null && m_HeroPortraitHandler != null)
		{
			World.GetCharacter().RemoveItemsListener(OnSkillFullListClick, ContainerChangeKind.ContainsEquipChanged);
			
			Camera.mainCamera.SendMessage("ResetCamera2D");
			m_HeroPortraitHandler.Delete();
			
			SpriteAnimationUtility.ClearCache();
		}
	}
	
	/// <summary>
	/// Refresh after a market purchase: rebuilds all tracking lists from the bag.
	/// </summary>
	private void OnTowerRefresh(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		InitHeroItems(FilterFlags.all);
	}
	
	/// <summary>
	/// Hands the boost panel's store this same dictionary object, so later changes made here are
	/// visible there.
	/// </summary>
	private void OnTowerRefreshPotions(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		MagicItemStore packetMagicPotions = (MagicItemStore)sender;
		
		packetMagicPotions.m_Magic = m_AppliedMagicPotions;
	}
	
	/// <summary>
	/// Adds every bag item of the character to m_HeroItems and shows it in the hero slot that
	/// matches its placeholder. Items with no matching slot stay tracked but are not shown. The
	/// boost panel sprites are then filled in order from the inventory items, and sprites beyond
	/// the item count have their parent hidden; for example, 5 sprites and 3 items give 3 filled
	/// and 2 hidden.
	/// </summary>
	private void PickupItemsFromState()
	{
		List<Item> sl = World.GetCharacter().GetBagItems();
		foreach (Item item in sl)
		{
			if (item != null && RootHeroInventory != null)
			{
			
			
			ValueItem v = new ValueItem();
			v.m_item = item;
			v.m_CurrentHolder = item.SecondaryHolder;
			v.m_StartHolder = item.PrimaryHolder;
			
			
			m_HeroItems.Add(v);
			
			SlotHandler front = RootHeroInventory.FindSlotHandler(item.PlaceHolder);
			
			if (front == null)
			{
				continue;
			}
			
			ItemInventory.SetSlotItem(front, v);
			}
		}
		
		
		// Boost panel		
		UISprite[] buffer = m_BoostPanel.GetComponentsInChildren<UISprite>();
		
		List<Item> magNFoo = World.GetCharacter().GetInventory().GetItems();
		
		for( int i = 0; i < buffer.Length; i++)
		{
			if (i < magNFoo.Count)
			{
				buffer[i].spriteName = World.ResolveImageKey(magNFoo[i].Key, true);
			}
			else
			{
				buffer[i].transform.parent.gameObject.SetActiveRecursively(false);
			}
		}
		
		m_BoostPanel.gameObject.GetComponent<UIButtonsGroup>().Reposition();
	}
	
	/// <summary>
	/// Marks the slots of one inventory page as open or locked by capacity. The page is activated
	/// for the scan because GetComponentsInChildren skips inactive objects, and its earlier state
	/// is restored afterwards. Example: capacity 12 and 20 slots give 12 open slots and 8 locked
	/// ones.
	/// </summary>
	private void UpdateInventoryAs(Transform trans, ItemHolders fltr)
	{
		int slotsCount_ = World.GetCharacter().GetBagCapacity(fltr);

		
		
		bool backState = trans.gameObject.active;
			
		if (!backState)
		{
			trans.gameObject.SetActiveRecursively(true);
		}

		SlotHandler[] buffer = trans.GetComponentsInChildren<SlotHandler>();
		
		UIFont items_font_ = World.GetFontComponent();
		for( int i = 0; i < buffer.Length; i++ )
		{
			if (i < slotsCount_)
			{
				UILabel itmLbll = buffer[i].transform.GetComponentInChildren<UILabel>();
				
				// A slot with no label is left as it is. Otherwise its label is destroyed and the
				// slot is opened with a transparent status sprite.
				if (itmLbll == null)
				{
					continue;
				}
				
				Component.Destroy(itmLbll.gameObject);
				
				buffer[i].isExpanded = true;
				
				buffer[i].statusSprite.spriteName = "sl_white";
				buffer[i].statusSprite.color = new Color( 0f, 0f, 0f, 0f);
			}
			else
			{
				buffer[i].isExpanded = false;
				
				if (buffer[i].SlotSprite != null)
				{
					buffer[i].SlotSprite.color = Color.white;
				}
				
				buffer[i].statusSprite.color = Color.gray;
				
				UILabel[] buffer_0 = buffer[i].gameObject.GetComponentsInChildren<UILabel>();
				
				// The lock label is recognised by its LocaleID, so it is added only once.
				bool alreadyPresent = false;
				for( int j = 0; j < buffer_0.Length; j++ )
				{
					if (buffer_0[j].LocaleID == 824)
					{
						alreadyPresent = true;
					}
				}
				
				if (!alreadyPresent)
				{
					UILabel lbl = NGUITools.AddWidget<UILabel>(buffer[i].gameObject);
					lbl.font = items_font_;
					lbl.transform.localPosition = new Vector3(0f, 0f, -1f);
					lbl.transform.localScale = new Vector3(14f, 14, 1f);
					lbl.LocaleID = 824;
					lbl.lineWidth = 55;
				}
			}
		}

		if (backState != trans.gameObject.active)
		{
			trans.gameObject.SetActiveRecursively(backState);
		}
		
	}
	
	/// <summary>
	/// Caption of the equip button, chosen by placeholder. Potions and discounts share one text.
	/// Boosts use that text too, unless they are composite or have one of the two listed keys,
	/// which get the equipment text. Everything else gets the equipment text.
	/// </summary>
	private string GetText(Item it)
	{
		string obj = string.Empty;
		
		if (it.PlaceHolder == EPlaceHolder.potions || it.PlaceHolder == EPlaceHolder.discounts)
		{
			obj = Locale.GetText(836);
		}
		else if (it.PlaceHolder == EPlaceHolder.boost)
		{
			if (it.Key == "b_016" || it.Key == "b_017")
			{
				return Locale.GetText(838);
			}
			else if (ItemInventory.IsBoostComposite(it.Key))
			{
				obj = Locale.GetText(1488);
			}
			else
			{
				obj = Locale.GetText(836);
			}
		}
		else
		{
			obj = Locale.GetText(838);
		}		
		
		
		return obj;
	}
	
	/// <summary>
	/// Fills the description panel. Only items not on the hero become m_ItemCurrent. The button
	/// state set first is overridden below: the button ends enabled only when no timer runs, the
	/// item's SecondaryHolder is not the hero and its equip state is possible.
	/// </summary>
	private void ShowItemDescription(ItemHandler item)
	{
		//если это итем инвентаря - то кнопка включает в панель героя.
		//если это итем панели героя - то кнопка пустая
		if (item.CurrHolder != ItemHolders.hero)
		{	
			m_ItemCurrent = item;
			if (World.GetCharacter().IsAnyTimerRunning())
			{
				m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
			}
			else
			{
				m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = true;
			}
		}
		else
		{
			m_ItemCurrent = null;
			m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
		}
		
		
		Item.ItemTooltip desc = item.item.BuildDescriptionDefault( false, false, false);
		
		labelItemName.text = desc.name;
		labelItemSkills.text = desc.skills;
		labelItemDesc.text = string.Empty;
		
		// A description, when present, replaces the skills text.
		if (!string.IsNullOrEmpty(desc.description))
		{
			labelItemDesc.text = desc.description;
			labelItemSkills.text = string.Empty;
		}
		
		labelItemCost.text = desc.cost;
		
		
		bool help_state = false;
		
		if (item.item.SecondaryHolder != ItemHolders.hero)
		{
			// Проверяем на требования по уровню героя
			EEquipState state_ = World.GetCharacter().GetEquipState(item.item);
			
			help_state = state_ == EEquipState.possible;
		}
		
		if (World.GetCharacter().IsAnyTimerRunning())
		{
			m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
		}
		else
		{
			m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = help_state;
		}
		
		
		m_BtnEquipLbl.text = GetText(item.item);
	
		HideEmptyLbl(true);
	}
	
	/// <summary>
	/// True shows the item labels and hides the empty label; false does the reverse.
	/// </summary>
	private void HideEmptyLbl(bool _hide)
	{
		labelEmpty.enabled = !_hide;
		labelItemName.enabled = _hide;
		labelItemSkills.enabled = _hide;
		labelItemCost.enabled = _hide;
		labelItemDesc.enabled = _hide;
		
	}
	
	/// <summary>
	/// Forwards to the skills handler, and returns false when there is none.
	/// </summary>
	internal bool IsChangedSaveLoadState()
	{
		if (m_SkillsUpdateHandler != null)
		{		
			return m_SkillsUpdateHandler.IsChangedSaveLoadState();
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Sends all pending changes in one call. Tracked items are reset first. The tracked items,
	/// applied potions and magic potions are then joined into one list, and dlg runs when the
	/// transaction ends.
	/// </summary>
	private void OnExpandsOperationEx(System.EventHandler dlg)
	{
		ItemInventory.ResetItems(m_HeroItems);
		
		List<ValueItem> lt = new List<ValueItem>();
		lt.AddRange( m_HeroItems );
		lt.AddRange( m_AppliedPotions );
		
		foreach (KeyValuePair<string, ValueItem> v in m_AppliedMagicPotions)
		{
			lt.Add(v.Value);
		}
		
		ItemInventory.TryMoveHeroItems(lt, dlg);
	}
	
	/// <summary>
	/// Leaves the screen. When AppendError returns true the method stops here, and OnBackConfirmed
	/// is passed as confirmation only for the back button. Otherwise pending changes are sent and
	/// OnTransactionDoneGoBack goes back. Without changes, a pending item refresh is requested
	/// once, its flag is cleared, and the screen goes back.
	/// </summary>
	private void OnBack(bool is_back_btn)
	{
		ButtonResultHandler dlg_ = null;
		if (is_back_btn)
		{
			dlg_ = OnBackConfirmed;
		}
		
		if (m_SkillsUpdateHandler.AppendError(dlg_, OnBackBtnClick))
		{
			return;
		}
		
		
		if (HasHeroChanges())
		{
			OnExpandsOperationEx(OnTransactionDoneGoBack);
		}	
		else
		{
			if (BaseScreenHandler.UpdateItemsFromServer)
			{
				BaseScreenHandler.UpdateItemsFromServer = false;
			
				Packet opcod_0 = new PlayerItemsPacket();
				ServerHandler.QueuePacket(opcod_0);
			}

			World.GoBackScreen();
		}
	}
	
	/// <summary>
	/// Closing runs the back flow without a confirmation callback.
	/// </summary>
	private void Close()
	{
		OnBack(false);
	}

	// The boost panel is the hero screen's popup; a dialog over the screen is its window.
	internal bool HasOpenPopup()
	{
		return m_BoostPanel != null && m_BoostPanel.gameObject.activeSelf;
	}

	internal bool HasOpenWindow()
	{
		return Dlg.ContainsOpenedDialogs();
	}
}
