/*
 * Shows another player's profile panel: name, level, race, avatar, equipped items placed into
 * matching slots, a row of boost icons, and buttons to attack, send a message, add as a friend or
 * close. Data arrives either directly through SetPlayer(CharacterInfo) or from a server reply
 * requested by RequestProfile. Both paths end in the private SetPlayer, which fills every widget
 * from the stored player. SetBoosts rebuilds the boost icons from scratch whenever the inventory
 * reports a boost or potion change; Start subscribes to those changes and OnDestroy unsubscribes.
 * Every close path ends the panel by destroying its game object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserProfileHandler : MonoBehaviour
{
	public SkillHandler skillHandler;

	public UILabel playerName;

	public UILabel playerLevel;

	public UILabel playerRace;

	public UITexture playerHead;

	public UISprite playerAvaBg;

	/// <summary>
	/// Player currently shown. It stays null until SetPlayer or the server reply sets it, and
	/// SetBoosts does nothing while it is null.
	/// </summary>
	private CharacterInfo player;

	public Transform itemInfoBaloon;

	public OnlineFrameHandler m_OnlineFrameHandler;

	public Transform btnAttack;

	public Transform btnSend;

	public Transform btnBack;

	public Transform btnFriends;

	public UIGrid boostsGrid;

	[SerializeField]
	public Transform m_GiftBox;

	/// <summary>
	/// When true, Start removes the send-message button whatever RequestProfile later asks for.
	/// </summary>
	public bool LockSendMessage;

	public UserProfileHandler()
	{
	}

	private void Start()
	{
		ItemInventory.AddBoostsChanged(new EventHandler(this.HandlerItemChanged));
		ItemInventory.AddPotionsChanged(new EventHandler(this.HandlerItemChanged));
		this.itemInfoBaloon.gameObject.SetActiveRecursively(false);
		if (this.LockSendMessage)
		{
			UnityEngine.Object.Destroy(this.btnSend.gameObject);
		}
		// The buttons share one parent group, so flagging it repositions the remaining buttons and
		// closes the gap left by a destroyed one.
		this.btnBack.parent.GetComponent<UIButtonsGroup>().repositionNow = true;
	}

	internal void SetPlayer(CharacterInfo _player)
	{
		this.player = _player;
		this.SetPlayer();
	}

	private void HandlerItemChanged(object sender, EventArgs e)
	{
		// Unity's overloaded equality reports a destroyed component as null, so an inventory event
		// that arrives after the panel is gone is ignored.
		if (this == null)
		{
			return;
		}
		this.SetBoosts();
	}

	private void OnDestroy()
	{
		// A new delegate for the same method and target compares equal to the one added in Start,
		// which is what lets these calls detach it.
		ItemInventory.RemoveBoostsChanged(new EventHandler(this.HandlerItemChanged));
		ItemInventory.RemovePotionsChanged(new EventHandler(this.HandlerItemChanged));
	}

	/// <summary>
	/// Buttons the caller does not want are destroyed before the request is sent. The skill view is
	/// cleared so it shows no stale player while the reply is pending.
	/// </summary>
	internal void RequestProfile(int id, bool _attackBtn, bool _messageBtn, bool _friendsBtn)
	{
		if (!_attackBtn)
		{
			UnityEngine.Object.Destroy(this.btnAttack.gameObject);
		}
		if (!_messageBtn)
		{
			UnityEngine.Object.Destroy(this.btnSend.gameObject);
		}
		if (!_friendsBtn)
		{
			UnityEngine.Object.Destroy(this.btnFriends.gameObject);
		}
		this.btnBack.parent.GetComponent<UIButtonsGroup>().repositionNow = true;
		if (this.skillHandler != null)
		{
			this.skillHandler.SetPlayer(null);
		}
		// The id is sent as a string. The reply comes back to HandlerGetPlayerInfo, with the
		// response passed as sender.
		Packet _request = new GuildDetailRequest(id.ToString(), true);
		ServerHandler.QueuePacketWithCallback(_request, new EventHandler(this.HandlerGetPlayerInfo));
	}

	private void HandlerGetPlayerInfo(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		// The reply must hold vars.player, because a missing key makes the indexer throw. A null
		// player value only leaves the new CharacterInfo unfilled.
		Dictionary<string, object> dictionary = (Dictionary<string, object>)((Dictionary<string, object>)sender)["vars"];
		dictionary = (Dictionary<string, object>)dictionary["player"];
		this.player = new CharacterInfo(TargetKind.opponent);
		this.player.CreateBag();
		Dictionary<string, object> dictionary2 = dictionary;
		Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
		if (dictionary2 != null)
		{
			if (dictionary2.ContainsKey("user"))
			{
				dictionary3 = (Dictionary<string, object>)dictionary2["user"];
				this.player.ApplyPlayerData(dictionary3, false);
			}
			if (dictionary2.ContainsKey("user_items"))
			{
				// LoadItemsFromServer receives the whole player dictionary, not just the
				// user_items entry.
				this.player.LoadItemsFromServer(dictionary2);
			}
		}
		this.SetPlayer();
	}

	private void SetPlayer()
	{
		if (this.skillHandler != null)
		{
			this.skillHandler.SetPlayer(this.player);
		}
		this.playerName.text = this.player.GetPlayerName();
		this.playerLevel.text = Locale.GetText(624) + " " + this.player.GetLevel();
		this.playerRace.text = World.GetRaceName(this.player.CurrRace);
		this.playerHead.TextureName = this.player.GetAvatarName();
		this.playerAvaBg.color = ColorManager.GetRaceColor(this.player.CurrRace);
		// Each equipment slot under this panel is a UserProfileItem tagged with an item type. An
		// item goes to the first slot whose type has the same numeric value as its PlaceHolder,
		// and items with no such slot are not shown. A later item with the same PlaceHolder
		// replaces an earlier one in that slot.
		UserProfileItem[] componentsInChildren = base.transform.GetComponentsInChildren<UserProfileItem>();
		List<Item> list = this.player.GetAllItems();
		using (List<Item>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Item tempItem = enumerator.Current;
				if (tempItem != null)
				{
					int i = 0;
					while (i < componentsInChildren.Length)
					{
						if ((int)componentsInChildren[i].itemType == (int)tempItem.PlaceHolder)
						{
							// All slots share this one info balloon.
							componentsInChildren[i].itemInfoBaloon = this.itemInfoBaloon;
							componentsInChildren[i].SetItem(tempItem);
							break;
						}
						else
						{
							i++;
						}
					}
				}
			}
		}
		this.SetBoosts();
		if (this.m_GiftBox != null)
		{
			// SendMessage reaches any component on the gift box that has a SetPlayer method.
			this.m_GiftBox.SendMessage("SetPlayer", this.player);
		}
		this.m_OnlineFrameHandler.SetStatus(this.player.IsOnline);
	}

	private void DeleteBoosts()
	{
		int childCount = this.boostsGrid.transform.childCount;
		// Counting down keeps the indices valid while children are removed. DestroyImmediate
		// detaches them at once, so the grid reposition in SetBoosts does not see the old icons.
		for (int i = childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.DestroyImmediate(this.boostsGrid.transform.GetChild(i).gameObject);
		}
	}

	private void SetBoosts()
	{
		if (this.boostsGrid == null || this.player == null)
		{
			return;
		}
		this.DeleteBoosts();
		// Middle boosts come first and big boosts follow, and the icons are created in this list
		// order.
		List<Item> list = this.player.GetInventory().GetMiddleBoosts();
		list.AddRange(this.player.GetInventory().GetBigBoosts());
		int num = 0;
		using (List<Item>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Item current = enumerator.Current;
				// The index is zero-padded to three digits, so 7 becomes "007_Spr" and the names
				// sort in list order for up to 1000 icons.
				GameObject gameObject = new GameObject(num.ToString().PadLeft(3, '0') + "_Spr");
				gameObject.transform.parent = this.boostsGrid.transform;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = Vector3.zero;
				UISprite uISprite = NGUITools.AddWidget<UISprite>(gameObject);
				uISprite.depth = 1;
				uISprite.atlas = World.GetIconAtlas();
				uISprite.spriteName = "i_" + current.TextureName;
				uISprite.gameObject.name = num.ToString().PadLeft(3, '0') + "Spr";
				uISprite.MakePixelPerfect();
				PopUpBoostHandler popUpBoostHandler = gameObject.AddComponent<PopUpBoostHandler>();
				popUpBoostHandler.item = current;
				gameObject.AddComponent<UIDragPanelContents>();
				BoxCollider boxCollider = NGUITools.AddWidgetCollider(gameObject);
				boxCollider.isTrigger = false;
				// The 28 by 28 collider, centred at z -2, is what makes the icon pressable for
				// PopUpBoostHandler.
				boxCollider.size = new Vector3(28f, 28f, -1f);
				boxCollider.center = new Vector3(0f, 0f, -2f);
				num++;
			}
		}
		this.boostsGrid.repositionNow = true;
	}

	private void OnAttackClick()
	{
		// While the fight timer is running, the click only closes the panel and no attack starts.
		if (World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.fight_timer))
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (World.GetCharacter().GetGold() < 1)
		{
			// A player with less than one gold gets a dialog instead of going to the arena.
			Dlg.ShowDialogWindowNGUI(21);
			return;
		}
		// These static fields are set before the screen switch, and they name this player as the
		// arena's search target.
		ArenaHandler.AutoSearchByName = true;
		ArenaHandler.AutoSearchName = this.player.GetPlayerName();
		World.AssignScreenSimple(EScreenID.arena);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnFriendsClick()
	{
		GameObject gameObject = World.CreateDialogSnapped("GUIInterface/GUIAddFriends", ScreenOptions.GetPlayerProfileHolder(), true, true);
		if (gameObject == null)
		{
			return;
		}
		NewFriendHandler component = gameObject.GetComponent<NewFriendHandler>();
		if (component == null)
		{
			return;
		}
		component.Init(this.player.m_UserID_int, this.player.GetPlayerName());
	}

	private void OnSendClick()
	{
		// The chat opens on this player's id and name, switched to a private start, with its
		// player info locked.
		GameObject gameObject = World.CreateDialogSnapped("GUIInterface/GUIChatMessage", ScreenOptions.GetTopLeftPlayerDataHolder(), true, true);
		if (gameObject == null)
		{
			return;
		}
		GUIChatMessageHandler component = gameObject.GetComponent<GUIChatMessageHandler>();
		if (component == null)
		{
			return;
		}
		component.Init(this.player.m_UserID_int, this.player.GetPlayerName(), true);
		component.InitPrivateStart();
		component.lockPlayerInfo = true;
	}

	private void OnBackClick()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
