/*
 * Shows a player's received gifts with their avatar, rank and race, as rows cloned from a hidden
 * template, and offers a Gifts button that opens the gift shop for them. Init fills the header and
 * builds the list once; nothing clears or rebuilds it afterwards. There is no gift selection here,
 * so the result callback always receives null. This class's static giftsIsActive is true between
 * Start and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GiftsUserHandler : MonoBehaviour
{
	[SerializeField] UITable m_Table;
	[SerializeField] UILabel m_LabelEmpty;

	[SerializeField] UIFont font;
	[SerializeField] Transform item_template;

	
	[SerializeField] UISlicedSprite m_AvaBG;
	[SerializeField] UITexture		m_Head;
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

	GiftBoxHandler m_Main;

	void Start()
	{
		giftsIsActive = true;
		if (World.GetCharacter().InTutorial)
		{
		    gameObject.GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
		}
	}

	void Update()
	{

	}

	void AddItem(Item it,int index)
	{

		GameObject go = (GameObject)Instantiate( ((Component)item_template).gameObject);

		// The template must carry a UIButtonMessageParam; each clone gets the item as its
		// parameter before it is placed in the table.
		UIButtonMessageParam param = go.GetComponent<UIButtonMessageParam>();

		param.m_ObjectParametr = it;


		// Padding the index to three digits, e.g. 3 to 003Item, makes name order match row order.
		go.name = index.ToString().PadLeft(3, '0')+ "Item";
		go.transform.parent = m_Table.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = ((Component)item_template).transform.localPosition;

		// Мелочевка
		UILabel _labelTime = ((Component)go.transform.FindChild("LabelTime")).GetComponent<UILabel>();
		UILabel _labelDesc = ((Component)go.transform.FindChild("LabelDesc")).GetComponent<UILabel>();
		UISprite spr_icon = ((Component)go.transform.FindChild("Texture")).GetComponent<UISprite>();

		m_Table.Reposition();
		
		// Имя иконки
		spr_icon.spriteName = it.TextureName;
		spr_icon.MakePixelPerfect();

		Item.ItemTooltip info = it.BuildDescriptionDefault(false, false, false);
		
		
		string time = ChatHandler.ConvertChatDate(it.CreatedAt);//Конвертируем дату сообщения в читабельный вид
		string desc = "[feb7b5]" + it.FromUser + " [-] " +Locale.GetText(Msg.has_sent_you)+" " + info.name ;
		
		
		_labelTime.text = time; //Вывод Даты
		_labelDesc.text = desc; //Описание
	}


	void OnClickGiftMessage(System.Object par)
	{
		Item it = (Item)par;

		string time = Utility.ConvertDate(it.ActiveTill);
		
		string des = Locale.GetText(Msg.sentgift_description).Replace("\n", string.Empty).Replace("&time", "[feb7b5]" + time + "[-]");

		Item.ItemTooltip info = it.BuildDescription(false, false, false, EColor.black);
		
		World.ShowInfoDialog(it.Message, info.name, des, it.TextureName, info.description);
	}
	
	void AddChild(Transform parent, Transform child)
	{
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = parent.localPosition;
		
	}

	internal void Init(CharacterInfo _char_info, ButtonResultHandler dlg_rez, GiftBoxHandler main)
	{

		// With a null character nothing is filled, and a debug log records it only when enabled.
		if (_char_info == null)
		{
			if (World.UseDebugLog)
			{
			    Debug.Log ("char_info == null"); 
			}
			return;
		}

		m_Main = main;
		m_char_info = _char_info;
		

		m_AvaBG.color = ColorManager.GetRaceColor(m_char_info.CurrRace);
		m_Head.TextureName = m_char_info.GetAvatarName();
		m_LabelName.text = m_char_info.GetPlayerName();
		m_LabelLevel.text = Locale.GetText(Msg.rank) + " [feb7b5] " + m_char_info.GetLevel().ToString() + " [-]";

		m_Labelrace.text = World.GetRaceName(m_char_info.CurrRace);


		
		bEligibleForClick = true;
		
		m_dlg_rez = dlg_rez;
		
		
		// The first row is numbered 3, since the index is pre-incremented from 2.
		int index = 2;

		List<Item> m_user_gifts_items = m_char_info.GetInventory().GetGiftItems();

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
			m_LabelEmpty.gameObject.SetActiveRecursively(true);
		}

		// The gift box, when assigned, receives the character via SendMessage("SetPlayer").
		if (m_GiftBox != null)
		{
		    m_GiftBox.SendMessage("SetPlayer", m_char_info);
		}
		
		// The template is hidden only after cloning, so the clones keep its active state.
		item_template.gameObject.SetActiveRecursively(false);
		m_Table.repositionNow = true;
		m_Table.Reposition();
	}
	
	void OnDestroy()
	{
		giftsIsActive = false;
	    
	}


	void OnClickDlgBtn(EButton btn)
	{

		if (btn == EButton.Gifts)
		{
			// The shop targets this player with every merchant item and no callback, and this
			// dialog still closes below.
			go_giftshop = World.CreateDialogSnapped("GUIInterface/GUIGifts/GUIGiftShop", ScreenOptions.GetGiftShopPage(), true, true);
			
			GiftsShopHandler gift = go_giftshop.GetComponent<GiftsShopHandler>();
			if (gift != null)
			{
				gift.Init(m_char_info, Merchant.itemsByKey, null, null,m_Main);
			}

		}
		
		if (m_dlg_rez != null)
		{
			m_dlg_rez(null, btn);
		}
		
		Destroy(gameObject);
	}
	
	void OnGlobalKeyClick(KeyCode key)
	{
		if (key == KeyCode.Return)
		{
			if (m_dlg_rez != null)
			{
				// Return reports Yes to the callback but leaves the dialog open.
				m_dlg_rez(null, EButton.Yes);
			}
		}
	}
	
	/// <summary>
	/// Escape and Back close without calling the result callback.
	/// </summary>
	void OnGlobalEscapeClick()
	{
		Destroy (gameObject);
	}

	void OnGlobalBackClick()
	{
		Destroy(gameObject);
	}
}
