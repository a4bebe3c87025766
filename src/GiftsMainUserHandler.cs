/*
 * Shows a player's received gifts as table rows cloned from a hidden template, with the player's
 * avatar, rank and race, and lets one gift be picked with a radio checkbox for a gift box object.
 * Init fills the header, subscribes to the local character's gift-change event and builds the
 * rows. Every later change rebuilds them through _AddItems, which first destroys each table child
 * except the template. Closing passes the result callback the picked item only when it differs
 * from the one checked at Start. The static giftsIsActive is true between Start and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GiftsMainUserHandler : MonoBehaviour
{
	[SerializeField] UITable m_Table;
	[SerializeField] UILabel m_LabelEmpty;

	[SerializeField] UIFont font;
	[SerializeField] Transform item_template;

	
	[SerializeField] UISlicedSprite m_AvaBG;
	[SerializeField] UITexture		m_Head;
	[SerializeField] Transform      m_RootCheckBox;
	[SerializeField] Transform		m_GiftBox;

	[SerializeField] UILabel m_LabelName;
	[SerializeField] UILabel m_LabelLevel;
	[SerializeField] UILabel m_Labelrace;
	[SerializeField] UILabel m_LabelDesc;

	ButtonResultHandler m_dlg_rez;

	bool bEligibleForClick=true;

	GameObject go_giftshop;

	CharacterInfo m_char_info;

	internal static Vector3 DefaultScale = new Vector3(50f, 50f, 1f);
	public static bool giftsIsActive=false;




	/// <summary>
	/// m_OldCheck is the gift checked when Start ran and m_CurCheck follows later clicks; comparing
	/// them tells the close handlers whether the choice changed.
	/// </summary>
	Item m_OldCheck;
	Item m_CurCheck;

	GiftBoxHandler m_Main;

	void Start()
	{
		giftsIsActive = true;

		// In the tutorial this needs a UIDisableObject on the same object, which is told to
		// disable its elements.
		if (World.GetCharacter().InTutorial)
		{
				gameObject.GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
		}


		UIRadioButtonRoot root = m_RootCheckBox.GetComponent<UIRadioButtonRoot>();
		UICheckBoxRadioBtn check = root.GetChecked();

		// With nothing checked both stay null, so any later pick counts as a change.
		if (check != null)
		{

			m_OldCheck = m_CurCheck = (Item)check.Tag;
		}

	}

	 void Update()
	{
	
	}
	

	void OnFavoriteClick(UICheckBoxRadioBtn check)
	{

		if (check != null)
		{
			// Checkboxes without an Item tag are ignored; a tagged one becomes the current choice,
			// and its texture name goes to the gift box via SendMessage("SetGift").
			if (check.Tag != null)
			{
				m_CurCheck = (Item)check.Tag;
				string name = m_CurCheck.TextureName;
				m_GiftBox.SendMessage("SetGift", name);
			}
		}
	}

	void AddItem(Item it,int index)
	{

		GameObject go = (GameObject)Instantiate( ((Component)item_template).gameObject);

		// Padding the index to three digits makes name order match row order, e.g. index 3 gives
		// 003Item.
		go.name = index.ToString().PadLeft(3, '0')+ "Item";
		go.transform.parent = m_Table.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = ((Component)item_template).transform.localPosition;

		// Мелочевка
		UILabel _labelTime = ((Component)go.transform.FindChild("LabelTime")).GetComponent<UILabel>();
		UILabel _labelDesc = ((Component)go.transform.FindChild("LabelDesc")).GetComponent<UILabel>();
		
		UISprite spr_icon = ((Component)go.transform.FindChild("Texture")).GetComponent<UISprite>();


		UICheckBoxRadioBtn btn_favorite = ((Component)go.transform.FindChild("CheckBoxFavorite")).GetComponent<UICheckBoxRadioBtn>();
		// The checkbox starts checked when the item's SecondaryHolder is the hero, and it carries
		// the item as its tag for OnFavoriteClick.
		btn_favorite.isChecked = it.SecondaryHolder == ItemHolders.hero;
		btn_favorite.Tag = it;

		UIButtonMessageParam param = go.GetComponent<UIButtonMessageParam>();

		param.m_ObjectParametr = it;

		m_Table.Reposition();
		
		// Имя иконки
		spr_icon.spriteName = it.TextureName;
		spr_icon.MakePixelPerfect();

		
		Item.ItemTooltip info = it.BuildDescriptionDefault(false, false, false);
		
		string time = ChatHandler.ConvertChatDate(it.CreatedAt);
		string desc = "[feb7b5]" + it.FromUser + "[-]  "+Locale.GetText(Msg.received_gift_form)+" " + info.name;
		
		
		_labelTime.text = time; //Отображаем дату получения подарка


		_labelDesc.text = desc; //Описание
		
	}

	void AddChild(Transform parent, Transform child)
	{
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = parent.localPosition;
		
	}


	internal void Init(CharacterInfo _char_info, ButtonResultHandler dlg_rez, GiftBoxHandler main)
	{

		// A null character only logs, when World.UseDebugLog is set, and leaves the dialog
		// unfilled and unsubscribed.
		if (_char_info == null)
		{
			if (World.UseDebugLog)
			{
			    Debug.Log ("char_info == null"); 
			}
			return;
		}
		
		// Rebuilds the list whenever the gifts change, and OnDestroy unsubscribes again.
		World.GetCharacter().GetInventory().evtUpdateGiftsOnCloak += _char_info_change;
		 
		m_Main = main;
		m_char_info = _char_info;
		

		m_AvaBG.color = ColorManager.GetRaceColor(m_char_info.CurrRace);
		m_Head.TextureName = m_char_info.GetAvatarName();
		m_LabelName.text = m_char_info.GetPlayerName();
		m_LabelLevel.text = Locale.GetText(Msg.rank) + " [feb7b5] " + m_char_info.GetLevel().ToString() + " [-]";

		m_Labelrace.text = World.GetRaceName(m_char_info.CurrRace);


		
		bEligibleForClick = true;
		
		m_dlg_rez = dlg_rez;

	    if (m_GiftBox != null)
	    {
	        m_GiftBox.SendMessage("SetPlayer", m_char_info);
	    }

		_AddItems();

	}

	void _char_info_change(object sender, EventArgs e)
	{
		_AddItems();

	}


	void _AddItems()
	{
		// The index is pre-incremented before each AddItem, so the first row is 003Item, then
		// 004Item, and so on.
		int index = 2;

		List<Item> m_user_gifts_items = m_char_info.GetInventory().GetGiftItems();

		// Clearing first keeps a rebuild after a gift change from duplicating rows.
		_clear_grid_cells();

		if (m_user_gifts_items.Count > 0)
		{
			
			m_LabelEmpty.gameObject.SetActiveRecursively(false);
			
			for (int i = 0; i < m_user_gifts_items.Count; i++)
			{
				AddItem(m_user_gifts_items[i], ++index);
			}
			
		}
		else
		{
			_clear_grid_cells();
			m_LabelEmpty.gameObject.SetActiveRecursively(true);
		}




		// The template is hidden only after the clones are made, so they copy its active state
		// before it is switched off.
		item_template.gameObject.SetActiveRecursively(false);
		m_Table.repositionNow = true;
		m_Table.Reposition();
	}

	void _clear_grid_cells()
	{
		int cnt = m_Table.transform.childCount;

		// Walking backwards keeps the remaining indices valid. Detaching before Destroy, which
		// only takes effect later, drops each child from childCount at once.
		for (var i = cnt - 1; i >= 0; i--)
		{
			Transform _tr = m_Table.transform.GetChild(i);

			if (_tr != null && item_template != _tr)
			{
				_tr.parent = null;
				Destroy(_tr.gameObject);
			}
		}
	}
	
	void OnDestroy()
	{
		giftsIsActive = false;

		// This matches the subscription in Init, so later gift changes no longer rebuild a
		// destroyed dialog.
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().GetInventory().evtUpdateGiftsOnCloak -= _char_info_change;
		}
	}



	void OnItemsUseDone(object sender, EventArgs e)
	{
		// The callback can arrive after this component is destroyed, which Unity's equality
		// reports as null.
		if (this == null)
		{
			return;
		}

		// Only a null sender requests a fresh item list, and its reply sends the character to the
		// gift box again.
		if (sender == null)
		{
			PlayerItemsPacket p2 = new PlayerItemsPacket();
			ServerHandler.QueuePacketWithCallback(p2, OnUserItems);
		}
	}

	void OnUserItems(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}

		if (sender == null)
		{
			if (m_GiftBox == null) return;
			m_GiftBox.SendMessage("SetPlayer", World.GetCharacter());
		}
	}

	void OnClickDlgBtn(EButton btn)
	{
		
		if (btn == EButton.Gifts)
		{
			// Gifts opens the shop for this character with every merchant item, and this dialog
			// still closes below.
			go_giftshop = World.CreateDialogSnapped("GUIInterface/GUIGifts/GUIGiftShop", ScreenOptions.GetGiftShopPage(), true, true);
			
			GiftsShopHandler gift = go_giftshop.GetComponent<GiftsShopHandler>();
			if (gift != null)
			{
				gift.Init(m_char_info, Merchant.itemsByKey, null, null,m_Main);
			}

		}

		if (m_dlg_rez != null)
		{
			Item _sel = null;

			// Если выбрали другой подарок передаем его, что бы закрепить.
			if (m_OldCheck != m_CurCheck)
			{
				_sel = m_CurCheck;
			}

			m_dlg_rez(_sel, btn);
		}
		
		Destroy(gameObject);
	}
	
	void OnGlobalKeyClick(KeyCode key)
	{
		if (key == KeyCode.Return)
		{
			if (m_dlg_rez != null)
			{
				// Return passes the current choice even when unchanged and leaves the dialog open.
				m_dlg_rez(m_CurCheck, EButton.Yes);
			}
		}
	}
	


	void OnGlobalBackClick()
	{
		if (m_dlg_rez != null)
		{
			
			Item _sel = null;

			// Если выбрали другой подарок передаем его, что бы закрепить.
			if (m_OldCheck != m_CurCheck)
			{
				_sel = m_CurCheck;
			}
			
			m_dlg_rez(_sel, EButton.Back);
		}
		
		Destroy(gameObject);
	}

	void OnClickGiftMessage(System.Object par)
	{
		Item it = (Item)par;

		// The info dialog gets the gift's message and name, a description with the expiry time in
		// place of &time, and the item's tooltip text.
		string time = Utility.ConvertDate(it.ActiveTill);

		string des = Locale.GetText(Msg.sentgift_description).Replace("\n", string.Empty).Replace("&time", "[feb7b5]" + time + "[-]");
		Item.ItemTooltip info = it.BuildDescription(false, false, false, EColor.black);

		World.ShowInfoDialog(it.Message, info.name, des, it.TextureName, info.description);
	}


}
