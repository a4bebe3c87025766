/*
 * A Unity component that shows one player's gift box, with a frame sprite and gift texture taken
 * from that player's favorite inventory item. A click first invokes the static click event, which
 * can consume it, and then asks the server for that player's gifts. The reply updates the
 * inventories and redraws the box, and after a user click it also opens a gift dialog. Choosing a
 * gift in that dialog sends a use-items packet, and sending a gift is allowed only if the item is
 * affordable; both paths then request the gift list again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GiftBoxHandler : MonoBehaviour
{
	public delegate bool EventClickGiftBox();
	/// <summary>
	/// Static, so the event is shared by every instance; the add and remove accessors of m_Event
	/// write to this one field.
	/// </summary>
	static EventClickGiftBox				m_ClickEvent = null;
	
	public UISprite							boxTexture			= null;
	public UITexture						giftTexture			= null;
	
	CharacterInfo							curr_player			= null;
	
	public bool								enableClick			= true;
	
	GameObject								m_window			= null;
	
	BoxCollider								boxCollider			= null;
	
	/// <summary>
	/// Set only by onClick, so only a reply to a user click opens a dialog; refreshes after sending
	/// or using a gift just update data and visuals.
	/// </summary>
	bool									mUpdate				= false;
	
	static public event EventClickGiftBox m_Event
	{
		add { m_ClickEvent += value; }
		remove { m_ClickEvent -= value; }
	}
	
	void Start()
	{
		boxCollider				= gameObject.GetComponent<BoxCollider>();
		
		if (World.GetCharacter().InTutorial)
		{
			// During the tutorial the whole box is hidden, and Start returns before the collider
			// is configured.
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		if (!enableClick && boxCollider != null)
			boxCollider.isTrigger	= true;
	}
	
	internal void SetPlayer(CharacterInfo ch)
	{
		curr_player	= ch;
		
		Fill();
		
		// Only the local player's box follows inventory cloak updates, once however often it is
		// set; OnDestroy removes the same subscription.
		if (curr_player.m_UserID == World.GetCharacter().m_UserID)
		{
			World.GetCharacter().GetInventory().evtUpdateGiftsOnCloak	-= OnFilled;
			World.GetCharacter().GetInventory().evtUpdateGiftsOnCloak	+= OnFilled;
		}
	}
	
	internal void TriggerClick()
	{
		onClick();
	}

	void Fill()
	{
		Item curr_favorite		= curr_player.GetInventory().GetFavoriteItem();
		
		if (curr_favorite == null)
		{
			boxTexture.spriteName	= "frame_n_gift";
			giftTexture.TextureName	= string.Empty;
			
			if (giftTexture.material != null)
			{
				giftTexture.material.mainTexture	= null;
				giftTexture.material				= null;
			}
		}
		else
		{
			// An item whose type is ValidationResult.bad gets the b frame; any other favorite item
			// gets the g frame.
			boxTexture.spriteName	= curr_favorite.GetItemType() == ValidationResult.bad ? "frame_b_gift":"frame_g_gift";
			giftTexture.TextureName	= curr_favorite.TextureName;
		}
	}
	
	#region -=SEND_GIFT=-
	
	internal void SendNotice(string m_UserId, Item m_Item, bool _private, string msg)
	{
		if (World.CanAffordItem(m_Item, IbDialogKind.ib_notice.ToString()))
		{
			Packet p			= new SendGiftPacket(m_UserId, m_Item.Key, _private, msg);
			ServerHandler.QueuePacketWithCallback(p, OnSendDone);
		}
	}
	
	void OnSendDone(object sender, EventArgs e)
	{
		// Unity reports a destroyed component as null, so a reply that arrives after destruction
		// is ignored.
		if (this == null)
			return;
		
		if (sender == null)
		{
			if (curr_player.GetInventory().GetGiftItems().Count == 0)
				Click();
		}
	}
	
	#endregion
	
	void onClick()
	{
		// For a multicast delegate, only the last subscriber's return value counts; if it is true,
		// the click is consumed.
		if (m_ClickEvent != null && m_ClickEvent() == true)
			return;
		
		if (curr_player == null)
			return;
		
		mUpdate						= true;
		// The collider stays a trigger while the request is pending; onUpdateGifts sets it back to
		// false before opening the dialog.
		boxCollider.isTrigger		= true;
		
		Click();
	}
	
	void Click()
	{
		Packet p	= new GiftsPacket(true, new string[1]{curr_player.m_UserID});
		ServerHandler.QueuePacketWithCallback(p, new EventHandler(onCharEquipments));
	}
	
	void onCharEquipments(object sender, EventArgs e)
	{
		if (this == null || sender == null)
			return;

		EventHandler handler	= null;
		// The handler is captured before the flag is cleared, so one click opens at most one
		// dialog.
		if (mUpdate)			handler = onUpdateGifts;
		mUpdate					= false;

		// DATA
		Dictionary<string, object> tbl = (Dictionary<string, object>)sender;
		ArrayList gifts			= null;
		if (tbl.ContainsKey("vars"))
		{
			Dictionary<string, object> vars	= (Dictionary<string, object>)tbl["vars"];
			if (vars.ContainsKey("gifts"))			gifts			= (ArrayList)vars["gifts"];
		}

		// ANOTHER PLAYERS
		curr_player.GetInventory().UpdateGiftItems(gifts, handler);
		
		// MAIN PLAYER
		if (curr_player.m_UserID == World.GetCharacter().m_UserID)
			World.GetCharacter().GetInventory().UpdateGiftItems(gifts, null);
		
		// UPDATE VISUAL
		SetPlayer(curr_player);
	}
	
	void onUpdateGifts(object sender, EventArgs e)
	{
		if (this == null || boxCollider == null)
			return;
		
		boxCollider.isTrigger	= false;
		
		if (curr_player.m_UserID == World.GetCharacter().m_UserID)
		{
			m_window				= World.CreateDialogSnapped("GUIInterface/GUIGifts/GUIGiftMainUser", ScreenOptions.GetDefault(), true, true);
			GiftsMainUserHandler gh	= m_window.GetComponent<GiftsMainUserHandler>();
			if(gh != null)			gh.Init(curr_player, onChooseUserGift, this);
		}
		else
		{
			m_window				= World.CreateDialog("GUIInterface/GUIGifts/GUIGiftUser", ScreenOptions.GetDefault(), true);
			GiftsUserHandler gh		= m_window.GetComponent<GiftsUserHandler>();
			if(gh != null)			gh.Init(curr_player, onChooseUserGift, this);
		}
	}
	
	void OnFilled(object sender, EventArgs e)
	{
		if (sender != null)
		{
			// The inventory passes a bool as the sender; only true triggers a redraw.
			bool _cloak	= (bool)sender;
			if (_cloak)		Fill();
		}
	}
	
	void OnDestroy()
	{
		if (World.GetCharacter() != null && curr_player != null && curr_player.m_UserID == World.GetCharacter().m_UserID)
			World.GetCharacter().GetInventory().evtUpdateGiftsOnCloak	-= OnFilled;
		
		if (m_window != null)	Destroy(m_window);
	}
	
	bool onChooseUserGift(object sender, EButton bt)
	{
		if (sender != null && sender is Item)
			UseGift((Item)sender);
		
		return true;
	}
	
	internal void SetGift(string texturename)
	{
		giftTexture.TextureName	= texturename;
	}
	
	internal void UseGift(Item curr_favorite)
	{
		List<Item> items	= new List<Item>();
		items.Add(curr_favorite);
		
		Packet p	= new UseItemsPacket(items);
		ServerHandler.QueuePacketWithCallback(p, OnItemsUseDone);
	}
		
	void OnItemsUseDone(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		if (sender == null)
		{
			// This requests the local character's gifts, not curr_player's, and leaves mUpdate
			// alone, so no dialog opens.
			Packet p	= new GiftsPacket(true, new string[1]{World.GetCharacter().m_UserID});
			ServerHandler.QueuePacketWithCallback(p, new EventHandler(onCharEquipments));
		}
	}
}
