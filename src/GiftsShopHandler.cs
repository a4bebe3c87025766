/*
 * Lists buyable gifts as table rows cloned from a hidden template, each showing cost, lifetime and
 * required level, and opens a GiftBuyHandler dialog when a row is clicked. One Init overload takes
 * a CharacterInfo and a GiftBoxHandler; the other takes a numeric user id and a Transform.
 * OnAddClick picks the matching GiftBuyHandler.Init by whether m_user is null. In the id case, the
 * buy dialog's completion callback destroys this shop. An open buy dialog is destroyed along with
 * the shop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GiftsShopHandler : MonoBehaviour
{
	
	void Start()
	{
		if (World.GetCharacter().InTutorial)
		{
			gameObject.GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
		}
	}
	
	void Update()
	{
		
	}
	
	
	[SerializeField] UITable m_Table;

	[SerializeField] UIFont font;



	[SerializeField] Transform item_template;

	UILabel m_LabelGold;
	UILabel m_LabelSilver;
	UILabel m_LabelBronze;

	UILabel m_LabelCount;

	ButtonResultHandler m_dlg_rez;
	object m_dlg_event_id;

	bool bEligibleForClick=true;

	CharacterInfo m_user;
	int m_UserID;

	GameObject go_giftbuy;

	internal static Vector3 DefaultScale = new Vector3(50f, 50f, 1f);


    GiftBoxHandler m_Main;
    Transform m_Transform;

	UnityEngine.Color _get_color(Item it)
	{
		// Only items the server marked bad get a tinted background; invalid and every other result
		// give a fully transparent color.
		if (it.Server == ValidationResult.invalid)
		{
			return new Color(0f, 0f, 0f, 0f);
		}
		if (it.Server == ValidationResult.bad)
		{
			return new Color(1f, 0.165f, 0.21f, 0.26f);
		}

		return new Color(0f, 0f, 0f, 0f);
	}

	void AddItem(Item it,int index)
	{

		GameObject go = (GameObject)Instantiate( ((Component)item_template).gameObject);

		go.name = index.ToString().PadLeft(3, '0')+ "Item";
		go.transform.parent = m_Table.transform;
		go.transform.localScale = Vector3.one;

		go.transform.localPosition = ((Component)item_template).transform.localPosition;

		// Мелочевка
		UILabel _labelDesc = ((Component)go.transform.FindChild("LabelDesc")).GetComponent<UILabel>();
		UILabel _labelCost = ((Component)go.transform.FindChild("LabelCost")).GetComponent<UILabel>();
		UISprite spr_icon = ((Component)go.transform.FindChild("Texture")).GetComponent<UISprite>();
		UISlicedSprite spr_colorbg = ((Component)go.transform.FindChild("ColorBg")).GetComponent<UISlicedSprite>();
		
	
		spr_colorbg.color = _get_color(it);

		m_Table.Reposition();
		
		// Имя иконки
		spr_icon.spriteName = it.TextureName;
		spr_icon.MakePixelPerfect();
		
		Item.ItemTooltip info = it.BuildDescriptionDefault(true, false, false);
		
		// The cost line joins cost, lifetime and the localized level text with wide spaces, with
		// the item level in place of &lvl.
		string col = info.cost + "          " + _get_life_time(it.ActiveHours) + "          " + Locale.GetText(Msg.level_from).Replace("&lvl", "[feb7b5]" + it.Level.ToString() + "[-]");
		string desc = "[feb7b5]" + info.name + "[-]\n\n" + info.description;
		

		_labelCost.text = col;//Цена и другое
		
		
		_labelDesc.text = desc; //Описание
		
		// The click parameter is added here rather than read from the template, so a click calls
		// OnAddClick on this object with the item.
		UIButtonMessageParam param = go.AddComponent<UIButtonMessageParam>();
		param.m_Function = "OnAddClick";
		param.m_ObjectParametr = it;
		param.m_Receiver = this.transform;//Объект который и будет вызывать OnAddClick метод (тут локально, хост обьекта (где висит этот скрипт)
		
	}

	/// <summary>
	/// time is in hours: 50 gives 2 days and 2 hours, 5 gives the hours-only text, and 48 gives the
	/// days-only text with 2. Zero falls to the days-only branch and shows 0.
	/// </summary>
	string _get_life_time(int time)
	{
		int day_ = time / 24;
		int hour_ = time % 24;
		
		string rezult = string.Empty;
		
		if (day_ == 0 && hour_ != 0)
		{
			rezult = Locale.GetText(Msg.lifetime_hours).Replace("&time", "[feb7b5]" + hour_.ToString() + "[-]");
		}
		else if (day_ != 0 && hour_ != 0)
		{
			rezult = Locale.GetText(Msg.lifetime_days_hours).Replace("&time", "[feb7b5]" + hour_.ToString() + "[-]").Replace("&day", "[feb7b5]" + day_.ToString() + "[-]");
		}
		else
		{
			rezult = Locale.GetText(Msg.lifetime_days).Replace("&time", "[feb7b5]" + day_.ToString() + "[-]");
		}
		
		return rezult;
	}

	void AddChild(Transform parent, Transform child)
	{
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = parent.localPosition;
		
	}


    internal void Init(CharacterInfo _user,Dictionary<string,Item> gifts,ButtonResultHandler dlg_rez,object parametrs, GiftBoxHandler main)
	{
        m_Main = main;
		m_user = _user;
		m_dlg_event_id = parametrs;
		
		bEligibleForClick = true;
		
		m_dlg_rez = dlg_rez;
		
		// Rows follow the dictionary's enumeration order, and pre-incrementing from 2 names the
		// first one 003Item.
		int index = 2;
		
		if (gifts.Count > 0)
		{
			foreach (KeyValuePair<string, Item> i in gifts)
			{
				AddItem(i.Value, ++index);
			}
		}
		

		item_template.gameObject.SetActiveRecursively(false);
		m_Table.repositionNow = true;
		m_Table.Reposition();
	}

    internal void Init(int  _userId, Dictionary<string, Item> gifts, ButtonResultHandler dlg_rez, object parametrs, Transform main)
	{
		m_Transform = main;
        m_UserID = _userId;
		m_dlg_event_id = parametrs;
		
		bEligibleForClick = true;
		
		m_dlg_rez = dlg_rez;
		
		int index = 2;
		
		if (gifts.Count > 0)
		{
			foreach (KeyValuePair<string, Item> i in gifts)
			{
				AddItem(i.Value, ++index);
			}
		}
		
		
		item_template.gameObject.SetActiveRecursively(false);
		m_Table.repositionNow = true;
		m_Table.Reposition();
	}

	
	void OnDestroy()
	{
		if(go_giftbuy != null)
		{
			Destroy(go_giftbuy);

		}
	}

	void OnAddClick(System.Object param)
	{

		Item it = (Item)param;

		// If the local character has not reached the gift's level, an info dialog shows that level
		// and no buy dialog opens.
		if (World.GetCharacter().GetEquipState(it) == EEquipState.req_level)
		{
			
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("lvl", "[feb7b5]" + it.Level.ToString() + "[-]");
			
			Dlg.ShowDialogWindowNGUI(Msg.info_from_giftshop, dict, null);
			
			return;
		}

		
		go_giftbuy = World.CreateDialogSnapped("GUIInterface/GUIGifts/GUIGiftBuy", ScreenOptions.GiftBuy(), true, true);
		
		GiftBuyHandler gift = go_giftbuy.GetComponent<GiftBuyHandler>();

		if (gift != null)
		{
            // Without a CharacterInfo, the recipient is the stored id as a string and finishing
            // the purchase reaches _on_close. Otherwise the character's m_UserID and the gift box
            // are passed.
            if (m_user == null)
            {
                gift.Init(it, m_UserID.ToString(), transform, _on_close);
            }
            else
            {
                gift.Init(it, m_user.m_UserID, m_Main);
            }
			

		}
	
	}

	void _on_close(System.Object sender,System.EventArgs e)
	{
		// The callback can arrive after the shop is gone; Unity's null check on this then skips
		// the Destroy.
		if (this == null)
		{
			return;
		}

		Destroy(gameObject);
	}

	void OnClickDlgBtn(EButton btn)
	{
		
		if (m_dlg_rez != null)
		{
			m_dlg_rez(m_dlg_event_id, btn);
		}
		
		Destroy(gameObject);
	}
	
	void OnGlobalKeyClick(KeyCode key)
	{
		if (key == KeyCode.Return)
		{
			if (m_dlg_rez != null)
			{
				m_dlg_rez(m_dlg_event_id, EButton.Yes);
			}
		}
	}
	
	void OnGlobalBackClick()
	{
		// Back only reports to the callback and, unlike the dialog buttons, leaves the shop open.
		if (m_dlg_rez != null)
		{
			m_dlg_rez(m_dlg_event_id, EButton.Back);
		}
	}

}
