/*
 * Drives the confirm-and-send dialog for one gift. An Init overload fills the icon, name,
 * description and cost labels from the item and stores the recipient id. A Gifts button press or
 * the Return key then sends the gift. The overload taking a GiftBoxHandler routes the send through
 * that object's SendNotice. The Transform overload leaves m_Main null, so the send queues a
 * SendGiftPacket with the stored callback instead.
 */
using UnityEngine;

public class GiftBuyHandler : MonoBehaviour
{

	 void Start()
	{

	}
	
	 void Update()
	{

	}

	[SerializeField] UITexture m_Texture;
	[SerializeField] UILabel	m__Name;
	[SerializeField] UILabel	m_Description;
	[SerializeField] UILabel	m_Cost;
	[SerializeField] UIInput	m_Input;
	[SerializeField] UICheckbox m_CheckBoxPrivate;
	
	string to_user;
	Item m_Item;
	GiftBoxHandler m_Main;
	Transform m_Tr;
	System.EventHandler m_callbackDelegate;

	public GiftBuyHandler()
	{
		to_user =string.Empty;
	}

	internal void Init(Item item, string to_user_id, GiftBoxHandler main)
	{

		m_Input.SetDefaultText(Locale.GetText(Msg.shop_msg_text));
		m_Main = main;


		m_Item = item;
		to_user = to_user_id;
		m_Texture.TextureName = item.TextureName;

		Item.ItemTooltip info = item.BuildDescriptionDefault(true,false,false);

		m_Description.text = info.description;
		m_Cost.text = info.cost;
		m__Name.text = info.name;

	}

	internal void Init(Item item, string to_user_id, Transform main, System.EventHandler _callbackDelegate)
	{
		m_Input.SetDefaultText(Locale.GetText(Msg.shop_msg_text));
		m_Tr = main;
		m_callbackDelegate = _callbackDelegate;


		m_Item = item;
		to_user = to_user_id;
		m_Texture.TextureName = item.TextureName;

		Item.ItemTooltip info = item.BuildDescriptionDefault(true, false, false);

		m_Description.text = info.description;
		m_Cost.text = info.cost;
		m__Name.text = info.name;
	}

	void OnClickDlgBtn(EButton bt)
	{


		if (bt == EButton.Gifts)
		{
			_send_gift();

		}

		

	    GameObject.Destroy(gameObject);
	}
	
	void _send_gift()
	{
		// Text still equal to the localized placeholder, compared lower-cased and trimmed, counts
		// as no message, so an untouched field sends an empty string.
		string msg = (m_Input.text.ToLower().Trim() == Locale.GetText(Msg.shop_msg_text).ToLower().Trim()) ? string.Empty : m_Input.text;
		bool is_private = m_CheckBoxPrivate.isChecked;

		if (m_Main == null)
		{
			SendGiftPacket p = new SendGiftPacket(to_user, m_Item.Key, is_private, msg);
			ServerHandler.QueuePacketWithCallback(p, m_callbackDelegate);
		}
		else
		{
		    m_Main.SendNotice(to_user, m_Item, is_private, msg);
		}


	}

	void OnGlobalKeyClick(KeyCode key)
	{
		// Return sends the gift but, unlike the Gifts button, leaves the dialog open.
		if (key == KeyCode.Return)
		{
			_send_gift();
		}

		if (key == KeyCode.Backspace)
		{
		    GameObject.Destroy(gameObject);
		}
	}



 

}
