/*
 * Drives the market sell panel for the hero's inventory. Each time the component is enabled,
 * ShowStart selects the first inventory slot holding an item, or shows the empty placeholder when
 * no slot holds one. SelectItem then shows one of two frames. For an item already on sale
 * (blocked), it starts a progress timer and shows the set cost. For any other item, it sets the
 * gold and shroom toggles and fills in the minimum and average price labels. The take-off and
 * checkbox handlers act on the static SlotHandler.selectedSlot, and OnTakeOffDone resets the item
 * and selects it again.
 */
using System;
using UnityEngine;

// provides navigation through the inventory and selection of the items to put them on sale
public class MarketSellHandler : MonoBehaviour {

	[SerializeField]
	Transform Inventory;
	[SerializeField]
	Transform m_EmptySell;
	
	[SerializeField]
	public InventoryHandler HeroInv;
	
	
	[SerializeField]
	UICheckbox m_CurrencyTogglesGold;
	[SerializeField]
	UICheckbox m_CurrencyTogglesShroo;
	
	
	[SerializeField]
	UILabel m_ItemSellAverage;
	
	[SerializeField]
	UIInput m_InputSaleCost;
	
	[SerializeField]
	Transform m_FrameSell;
	[SerializeField]
	Transform m_FrameSelectedItem;
		
	[SerializeField]
	UIInput m_InputCost;
	
	
	[SerializeField]
	UIButtonColored m_TakeOffSell;
	[SerializeField]
	UIProgressBarColored m_TakeOffSellProgress;
	
	
	[SerializeField]
	Transform m_ItemDesc;
	
	
	[SerializeField]
	UIButtonColored m_Button;	
	[SerializeField]
	UILabel m_LabelEstablishedCost;
	[SerializeField]
	UILabel m_TakeOffSelDesc;
	[SerializeField]
	UILabel m_AvNameToggles;
	
	/// <summary>
	/// Stays true until the first item that is not on sale reaches SelectItem. While it is true,
	/// forced toggle states are written straight into isChecked and startsChecked; after that they
	/// go through SetChecked.
	/// </summary>
	private bool m_defaultToggles = true;
	/// <summary>
	/// Set once ShowAvMoneyToggleClicked has run; before that, the method leans toward the gold
	/// price.
	/// </summary>
	private bool m_selecetdOneToggle = false;
	
	MarketItemTimer mList;
	
	void OnEndUnlockTime()
	{
		m_Button.IsEnable = false;
		m_TakeOffSelDesc.text = Locale.GetText(Locale.I.market_lock_on_sale );
	}
	
	void Start()
	{
		mList = m_TakeOffSellProgress.gameObject.AddComponent<MarketItemTimer>();
	}
	
	void OnPutForSaleItem(){
		if((SlotHandler.selectedSlot != null) && (SlotHandler.selectedSlot.SlotItem != null))
		{
			SelectItem(SlotHandler.selectedSlot.SlotItem);	
		}		
	}
	
	/// <summary>
	/// With show true, only the placeholder stays visible and the inventory is hidden too. With
	/// false, the item frames, description, average label and inventory come back.
	/// </summary>
	void ShowEmpty(bool show)
	{
		m_FrameSell.gameObject.SetActiveRecursively(!show);
		m_FrameSelectedItem.gameObject.SetActiveRecursively(!show);
		m_ItemDesc.gameObject.SetActiveRecursively(!show);
		
		m_EmptySell.gameObject.SetActiveRecursively(show);
		m_ItemSellAverage.gameObject.SetActiveRecursively(!show);
		
		Inventory.gameObject.SetActiveRecursively(!show);
	}
	
	void OnEnable()
	{
		ShowStart();
	}	
	
	/// <summary>
	/// The inventory is activated first because GetComponentsInChildren skips inactive children by
	/// default, so slots under a hidden inventory would not be found. Only the first slot holding
	/// an item is used.
	/// </summary>
	void ShowStart()
	{
		Inventory.gameObject.SetActiveRecursively(true);
		SlotHandler[] l_slots = HeroInv.transform.GetComponentsInChildren<SlotHandler>();
		
		bool falseStart = true;
			
			if(l_slots != null && l_slots.Length > 0)
			{
				for (int k = 0; k < l_slots.Length; k++)
				{
					if((l_slots[k].SlotItem != null)&&(l_slots[k].SlotItem.item != null))
					{
						if(SlotHandler.selectedSlot!=null)
						{
							SlotHandler.selectedSlot.ClearSelected();
						}
						SelectItem(l_slots[k].SlotItem);
						
						// Gold is passed on only if the item may be sold for gold and the gold
						// toggle is chosen. When both toggles are unchecked, gold's startsChecked
						// decides. Example: both toggles unchecked, gold startsChecked true and
						// market_can_be_sold_for_money1 true gives Ecurrency.gold.
						bool l_goldChecked = m_CurrencyTogglesGold.isChecked;
						if(!m_CurrencyTogglesGold.isChecked && !m_CurrencyTogglesShroo.isChecked)
							l_goldChecked = m_CurrencyTogglesGold.startsChecked;
						
						Ecurrency l_currency = l_slots[k].SlotItem.item.market_can_be_sold_for_money1 && l_goldChecked ? Ecurrency.gold:Ecurrency.shrooms;
						
						ShowNewItemToggleClicked(l_slots[k].SlotItem, l_currency);
						
						falseStart = false;
						break;
					}
				}
			}
			
			if(falseStart)
			{
				ShowEmpty(true);
			}
	}
	
 	void OnClickTakeOffSale()
	{
		if((SlotHandler.selectedSlot != null) && (SlotHandler.selectedSlot.SlotItem != null) && (SlotHandler.selectedSlot.SlotItem.item != null))
		{
			ServerHandler.QueuePacketWithCallback(new TakeOffMarketPacket(SlotHandler.selectedSlot.SlotItem.item.Uid), OnTakeOffDone);
		}
		
	}
	
	void OnTakeOffDone(System.Object sender, EventArgs e)
	{
		// this != null uses Unity's overloaded comparison, so a reply that arrives after the
		// component was destroyed does nothing. The selection read here is the one current when
		// the reply arrives.
		if((this != null)&&(SlotHandler.selectedSlot != null)&&(SlotHandler.selectedSlot.SlotItem != null)&&(SlotHandler.selectedSlot.SlotItem.item != null))
		{
			// Clears the block times, resets the slot timer and restores both cost entries from
			// PreviousCost, then reselects so the panel is rebuilt from these values.
			MarketHandler.m_NeedUpdateItems = true;
			SlotHandler.selectedSlot.isBlocked = false; 
			SlotHandler.selectedSlot.SlotItem.item.UnblockTime=0;
			SlotHandler.selectedSlot.SlotItem.item.StartBlockTime = 0;
			SlotHandler.selectedSlot.SlotItem.item.BlockEndTime = 0;
			if (SlotHandler.selectedSlot.SlotItem.marketTimer != null)
			{
				SlotHandler.selectedSlot.SlotItem.marketTimer.ResetTimer();
			}
			SlotHandler.selectedSlot.SlotItem.item.Cost[0] = SlotHandler.selectedSlot.SlotItem.item.PreviousCost[0];
			SlotHandler.selectedSlot.SlotItem.item.Cost[1] = SlotHandler.selectedSlot.SlotItem.item.PreviousCost[1];
			
			SelectItem(SlotHandler.selectedSlot.SlotItem);
		}
	}
	
	/// <summary>
	/// A null item, or one without data, shows the placeholder. Unlike ShowEmpty(true), it leaves
	/// the inventory visible.
	/// </summary>
	void SelectItem(ItemHandler it)
	{
		if((it != null) && (it.item != null))//if has selected
		{
			ShowEmpty(false);	
		}
		else
		{
			m_EmptySell.gameObject.SetActiveRecursively(true);
			m_FrameSell.gameObject.SetActiveRecursively(false);
			m_FrameSelectedItem.gameObject.SetActiveRecursively(false);
			m_ItemSellAverage.gameObject.SetActiveRecursively(false);
			return;
		}
		
		if(it.item.IsBlocked)
		{
			m_FrameSell.gameObject.SetActiveRecursively(true);
			m_FrameSelectedItem.gameObject.SetActiveRecursively(false);
			m_FrameSell.SendMessage("SelectItem", it);
			
			// Any MarketItemTimer still on the object is destroyed at once, so only one remains
			// after AddComponent.
			if(mList == null)
			{
				MarketItemTimer timer = m_TakeOffSellProgress.gameObject.GetComponent<MarketItemTimer>();
				if(timer != null)
				{
					DestroyImmediate(timer);
				}
				mList = m_TakeOffSellProgress.gameObject.AddComponent<MarketItemTimer>();
			}
			if(mList!=null)
				mList.Init(it.item, MarketItemTimer.EMarketItemTimerType.progress, this, it.GetParentSlot());
			
			string l_testStr = PriceFormatter.FormatCost(it.item.Cost);
			m_LabelEstablishedCost.text =  Locale.GetText(Locale.I.market_cost)+" "+ l_testStr;
			
			// Take-off is allowed only while UnblockTime is positive; zero or less keeps the
			// button off and shows the locked text.
			if (it.item.UnblockTime > 0)
			{
				m_TakeOffSell.IsEnable = true;
				m_TakeOffSelDesc.text = Locale.GetText(Locale.I.market_time_title_item_for_remove);
			}
			else
			{
				m_TakeOffSell.IsEnable = false;
				m_TakeOffSelDesc.text = Locale.GetText(Locale.I.market_lock_on_sale);
			}
			
			SlotHandler l_slot = it.GetParentSlot();
			if(l_slot!=null)
			{
				l_slot.SendMessage("OnClick", true);
			}
		}
		else
		{
			// An item that cannot be sold for gold gets shroom checked and the gold toggle
			// disabled; the next block does the same the other way. Example: if both flags are
			// false, shroom is checked first, then gold, so gold ends checked and both toggles are
			// disabled.
			if(!it.item.market_can_be_sold_for_money1)
			{
				if(m_defaultToggles)
				{
					m_CurrencyTogglesGold.isChecked = m_CurrencyTogglesGold.startsChecked = false;
					m_CurrencyTogglesShroo.isChecked = m_CurrencyTogglesShroo.startsChecked = true;
				}
				else
				{
					m_CurrencyTogglesGold.SetChecked(false);
					m_CurrencyTogglesShroo.SetChecked(true);
				}
				m_CurrencyTogglesGold.IsEnable = false;
			}
			else
			{
				m_CurrencyTogglesGold.IsEnable = true;
			}
			
			if(!it.item.market_can_be_sold_for_money2)
			{
				if(m_defaultToggles)
				{
					m_CurrencyTogglesShroo.isChecked = m_CurrencyTogglesShroo.startsChecked = false;
					m_CurrencyTogglesGold.isChecked = m_CurrencyTogglesGold.startsChecked = true;
				}
				else
				{
					m_CurrencyTogglesShroo.SetChecked(false);
					m_CurrencyTogglesGold.SetChecked(true);
				}
				m_CurrencyTogglesShroo.enabled = false;
			}
			else
			{
				m_CurrencyTogglesShroo.enabled = true;
			}
			
			m_defaultToggles = false;
			
			m_FrameSell.gameObject.SetActiveRecursively(false);
			m_FrameSelectedItem.gameObject.SetActiveRecursively(true);
			m_FrameSelectedItem.SendMessage("SelectItem", it);
			//select item in inventory
			SlotHandler l_slot = it.GetParentSlot();
			if(l_slot!=null)
			{
				l_slot.SendMessage("OnClick", true);
			}
			
			ShowAvMoneyToggleClicked(it);
			ShowAverageSellClicked(it);
		}
	}
	
	
	/// <summary>
	/// LeftPrice chooses gold. It is true when gold is checked or on the very first call; when both
	/// toggles are unchecked, startsChecked decides. Gold still needs
	/// market_can_be_sold_for_money1. Example: the first call with only shroom checked shows the
	/// gold price, and a second call with the same toggles shows the shroom price.
	/// </summary>
	void ShowAvMoneyToggleClicked(ItemHandler it)
	{
		if((it != null)&&(it.item != null))
		{		
			bool LeftPrice = m_CurrencyTogglesGold.isChecked || !m_selecetdOneToggle;
			if(!m_CurrencyTogglesGold.isChecked && !m_CurrencyTogglesShroo.isChecked)
					LeftPrice = m_CurrencyTogglesGold.startsChecked;
			string l_price = LeftPrice && it.item.market_can_be_sold_for_money1? 
				"[E0AB1B]"+it.item.market_min_sell_price_money1+"[-] [i:i_gold]":
				"[dc66c2]"+it.item.market_min_sell_price_money2+"[-] [i:i_shroo]";
			
			 m_selecetdOneToggle = true;
			
			m_AvNameToggles.text = Locale.GetText(Locale.I.sell_item_common_average_title)+","+Locale.GetText(Locale.I.market_average_avaliable_to_sell_for_this_currency).Replace("&value", l_price);
		}
	}
	
	/// <summary>
	/// Only the chosen currency is filled in: index 0 is gold and index 1 is shroom. Example:
	/// AverageCost {120, 7} with gold checked gives {120, 0}. it and it.item must be non-null,
	/// since neither is checked.
	/// </summary>
	void ShowAverageSellClicked(ItemHandler it){
		
		int[] l_averageOut =  new int[2];
		l_averageOut[1] = it.item.AverageCost[1];
		bool leftPrice =  m_CurrencyTogglesGold.isChecked;
		if(!m_CurrencyTogglesGold.isChecked && !m_CurrencyTogglesShroo.isChecked)
		   leftPrice = m_CurrencyTogglesGold.startsChecked;
		
		if(leftPrice)
		{
			l_averageOut[0] = it.item.AverageCost[0];
			l_averageOut[1] = 0;
		}
		else
		{
			l_averageOut[1] = it.item.AverageCost[1];
			l_averageOut[0] = 0;
		}
		
		string l_averageSell =  PriceFormatter.FormatCost(l_averageOut);
		m_ItemSellAverage.text = Locale.GetText(Locale.I.market_average_cost_title).Replace("&item_name"," \n [feb7b5]\"" + it.item.TitleText + "\"[-]") + " \n " + l_averageSell ;
	}
	
	/// <summary>
	/// Same label as ShowAverageSellClicked, but the caller picks the currency; only it is checked
	/// for null, not it.item.
	/// </summary>
	void ShowNewItemToggleClicked(ItemHandler it, Ecurrency curr)
	{
		if(it==null)//if default is null 
			return;
		
		//selected start show items
		int[] l_averageOut =  new int[2];
		
		if(curr == Ecurrency.gold)
		{
			l_averageOut[0] = it.item.AverageCost[0];
			l_averageOut[1] = 0;
		}
		else
		{
			l_averageOut[1] = it.item.AverageCost[1];
			l_averageOut[0] = 0;
		}
	
		string l_averageSell = PriceFormatter.FormatCost(l_averageOut);
		m_ItemSellAverage.text = Locale.GetText(Locale.I.market_average_cost_title).Replace("&item_name",  " \n [feb7b5]\"" + it.item.TitleText + "\"[-]") + " \n " + l_averageSell ;
	}
	
	/// <summary>
	/// Both checkbox handlers refresh the average and minimum price labels for the current
	/// selection.
	/// </summary>
	void ClickCheckBoxMoneyGold(System.Object o)
	{
		if((SlotHandler.selectedSlot!=null)&&(SlotHandler.selectedSlot.SlotItem!=null)&&
			(SlotHandler.selectedSlot.SlotItem.item!=null))
		{	
			ShowAverageSellClicked(SlotHandler.selectedSlot.SlotItem);
			ShowAvMoneyToggleClicked(SlotHandler.selectedSlot.SlotItem);
		}
	}
	
	void ClickCheckBoxMoneyShroo(System.Object o)
	{
		if((SlotHandler.selectedSlot!=null)&&(SlotHandler.selectedSlot.SlotItem!=null)&&
			(SlotHandler.selectedSlot.SlotItem.item!=null))
		{	
			ShowAverageSellClicked(SlotHandler.selectedSlot.SlotItem);
			ShowAvMoneyToggleClicked(SlotHandler.selectedSlot.SlotItem);
		}
	}
}
