/*
 * Drives a three-tab chat screen (tab 0 personal messages, 1 public chat, 2 feedback), with the
 * arrays below all indexed by that tab id. Start loads the ignore list, moves the entry templates
 * out of the tables, opens the remembered tab and queues server requests. Each reply arrives as a
 * dictionary through a ServerHandler callback. ReloadMessages splits it into lists and turns each
 * item into a text or gift entry under TablesMessages[tab]. cacheMessages keeps an entry from
 * being built twice, pageNumber follows the slider, and lastChatID records the lowest chat id seen
 * so older chat can be fetched when the scroll bar reaches its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChatHandler : BaseScreenHandler
{
	public Transform[] Windows;
	/// <summary>
	/// Start moves elements 1 and 2 under this transform and deactivates them; element 1 is then
	/// cloned for every text entry.
	/// </summary>
	public Transform[] FirstMessage;
	public Transform[] TablesMessages;
	public UITabButton[] TabsButtons;
	private Transform cachePrefabMessage;

	public Transform GiftBlank;
	private Transform cachePrefabGiftMessage;
	
	/// <summary>
	/// Filled in Start from the parents of TablesMessages; each new entry's drag contents is
	/// pointed at its tab's panel.
	/// </summary>
	private UIDraggablePanel[] cacheDragPanels = new UIDraggablePanel[3];

	public UISlider sliderMessages;
	
	/// <summary>
	/// Static, so the chosen tab outlives this handler and is reopened by the next Start; defaults
	/// to the chat tab.
	/// </summary>
	public static int currWndID = 1;	
	/// <summary>
	/// One-based page, sent with every chat request; OnSliderChangeEnd sets it to the slider step
	/// plus one.
	/// </summary>
	int pageNumber = 1;
	/// <summary>
	/// -1 until a chat-tab entry is parsed; afterwards the smallest chat id seen, which
	/// OnChatScrollEnd sends to ask for older messages.
	/// </summary>
	int lastChatID = -1;
	DateTime lastUpdateServer;
	/// <summary>
	/// Time of the last completed reload; Update skips a refresh when less than 6000 ms have passed
	/// since then.
	/// </summary>
	DateTime lastUpdateClient;	
	/// <summary>
	/// Name used when a message carries no names; OnMessageClick treats it as empty.
	/// </summary>
	string cache_null_name = "R.I.P.";
	public UIInput chatInputLabel;
	public UIInput feedInputLabel;

	public UILabel pageInfoLabel;
	public UILabel emptyFeedBackText;
	
	public UIPanel panelMessages;
	public UIScrollBar ChatScrollBar;
	
	/// <summary>
	/// Names of live entries in the form tab + "_" + id padded to ten digits, e.g. tab 1 id 42
	/// gives "1_0000000042", so a message already shown is skipped.
	/// </summary>
	private List<string> cacheMessages = new List<string>();
	private int _playerId;

	/// <summary>
	/// When set, the next Update clears it and may fetch new chat.
	/// </summary>
	internal static bool needsRefresh;
	
	/// <summary>
	/// Stored in PlayerPrefs with default 1; the setter clamps, so 5 is saved as 1 and -3 as 0, and
	/// it writes to disk at once.
	/// </summary>
	private int LanguageFilterIsActive
	{
		get
		{
			return PlayerPrefs.GetInt("LanguageFilterIsActive", 1);
		}
		set
		{
			PlayerPrefs.SetInt("LanguageFilterIsActive", Mathf.Clamp(value, 0, 1));
			PlayerPrefs.Save();
		}
	}
	
	protected override void Start()
	{
		// Loaded before any request is queued, because ReloadMessages checks each sender against
		// this list.
		ChatIgnoreListHandler.LoadIgnoredList();
		
		base.Start();
		
		_playerId = World.GetCharacter().m_UserID_int;
		lastUpdateClient = DateTime.Now;
		sliderMessages.NumberOfSteps = 1;
		// Expects at least three tables, each with a UIDraggablePanel on its parent.
		for (int i = 0; i < 3; i++)
		{
			cacheDragPanels[i] = TablesMessages[i].parent.GetComponent<UIDraggablePanel>();			
		}
		
		// Taking the templates out of the tables and deactivating them means only clones are laid
		// out and shown.
		cachePrefabMessage = FirstMessage[1];
		cachePrefabMessage.parent = transform;
		FirstMessage[1].gameObject.SetActiveRecursively(false);
		
		cachePrefabGiftMessage = FirstMessage[2];
		cachePrefabGiftMessage.parent = transform;
		FirstMessage[2].gameObject.SetActiveRecursively(false);
		
		// GiftBlank is the template cloned by CreateGift, so it is taken out of view the same way.
		GiftBlank.transform.parent = transform;
		GiftBlank.gameObject.SetActiveRecursively(false);
		
		Windows[0].GetComponentInChildren<UISlider>().sliderValue = 0;
		
		chatInputLabel.SetDefaultText(Locale.GetText(1076));
		feedInputLabel.SetDefaultText(Locale.GetText(1076));
		
		// SetWindow queues the request for the opened tab, and GetMessages also asks for the
		// current page; its reply re-enables the slider.
		SetWindow(currWndID);
		SetRightTables(currWndID);
		GetMessages();	
		
		Windows[currWndID].GetComponentInChildren<UIDraggablePanel>().SendMessage("Scroll", 0f);
		
		// Shows 1/1 until a reply brings total_pages.
		ChangeSlideText(1, 1);

		// The rules dialog comes back on every Start until the player presses Agree.
		if (!PlayerPrefs.HasKey("IReadChatRules"))
		{
			WrapWndParams wndParams = new WrapWndParams(2094)
			{
				WindowId = 2094,
				sound = EDialogSound.ui_pop_up,
				IconName = "ib_elder",
				Message = Locale.GetText(2096),
				Caption = Locale.GetText(2094),
				Buttons = new System.Collections.ArrayList
				{
					EButton.Agree
				},
				TextPivot = ETextPivot.left,
				ResultHandler = delegate(object sender, EButton btn)
				{
					// Only Agree stores the flag; any other button leaves it unset.
					if (btn == EButton.Agree)
					{
						PlayerPrefs.SetInt("IReadChatRules", 1);
						PlayerPrefs.Save();

						return true;
					}
					return false;
				}
			};
			Dlg.ShowDialogWindowNGUI(wndParams);
		}
	}
	
	/// <summary>
	/// Ids outside 0..2 still change currWndID but queue no request; a tab button is only selected
	/// when at least three exist.
	/// </summary>
	public void SetWindow(int id)
	{
		currWndID = id;
		if (TabsButtons != null && TabsButtons.Length > 2)
			TabsButtons[id].isSelected = true;
		
		switch (id)
		{
		case 0:
			OnMessagesClick();
			break;
			
		case 1:
			OnChatClick();
			break;
			
		case 2:
			OnFeedbackClick();
			break;
			
		}
	}
	
	/// <summary>
	/// Moves the tab's scroll bar back to 0.
	/// </summary>
	void SetRightTables(int id)
	{
		Windows[id].GetComponentInChildren<UIScrollBar>().scrollValue = 0;
	}	
	
#region ON Click
	private void OnMessagesClick()
	{
		SetTable(0);
		GetChatOldMessages();
	}
	
	private void OnChatClick()
	{
		// SetTable runs before the fetch so currWndID already names the chat tab when the reply is
		// laid out.
		SetTable(1);
		GetChatNewMessages();
		// Routes the scroll bar's end event to OnChatScrollEnd, which loads older chat.
		ChatScrollBar.eventReciever = transform;
		ChatScrollBar.functionName = "OnChatScrollEnd";
	}
	
	private void OnFeedbackClick()
	{
		SetTable(2);
		GetFeeds();
	}
	
	private void SetTable(int id)
	{
		currWndID = id;
		
		NGUITools.SetActiveTransform(Windows, id);
		
		SetRightTables(id);
	}
	
	/// <summary>
	/// Builds one text entry from a cloned template, or returns at once if the same tab and id were
	/// already added.
	/// </summary>
	public void CreateMessage(int wndId, int mId, int idFrom, string nameFrom, int idTo, string nameTo, string date, string message)
	{
		string messageId = wndId + "_" + mId.ToString().PadLeft(10, '0');
		if (cacheMessages.Contains(messageId))
			return;
		
		// Smiley codes become inline sprite tags before the text is built.
		message = ReplaceSmileyCodes(message);
		
		GameObject go = (GameObject)Instantiate(cachePrefabMessage.gameObject);
		go.GetComponent<UIDragPanelContents>().draggablePanel = cacheDragPanels[wndId];
		go.name = messageId;
		// Registered before layout so a second reply carrying the same id is dropped.
		cacheMessages.Add(messageId);
		UILabel label = go.GetComponentInChildren<UILabel>();
		go.transform.parent = TablesMessages[wndId];
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		label.LocaleID = 0;
		
		string _fromColor = "[ff7070]";
		string _notFromColor = "[80e373]";
		
		// Recipient id 0 means a public message, so the ">>" part is left out.
		if (idTo == 0)
			nameTo = string.Empty;
		string _to = nameTo.Trim() == string.Empty ? string.Empty : ">> " + (_playerId == idTo ? _fromColor : _notFromColor) + nameTo + "[-] ";
		
		// Names use the red code when they are this player and green otherwise, e.g. player 7
		// writing to Bob gives "14:05 [ff7070]Me[-] >> [80e373]Bob[-] hi".
		label.text = date + " " + (_playerId == idFrom ? _fromColor : _notFromColor) + nameFrom + "[-] "
					+ _to
					+ message;
		
		// Binds the label's recalculation to OnRecalck0, 1 or 2, which re-lays out this entry's
		// own tab.
		label.functionNameOnRecalc = "OnRecalck" + wndId;
		label.eventReciever = transform;
		
		ChatGiftMessage cm = go.AddComponent<ChatGiftMessage>();
		cm.idFrom = idFrom;
		cm.nameFrom = nameFrom;
		cm.idTo = idTo;
		cm.nameTo = nameTo;
		
		// Entries for a tab that is not open are created inactive.
		if (wndId != currWndID)
			go.SetActiveRecursively(false);

		if (go.transform.parent != null)
		{ 
			// After re-layout, FixPanel turns on visibility checking on the table's panel.
			go.transform.parent.GetComponent<UITableChat>().onEndReposition = FixPanel;
			go.transform.parent.GetComponent<UITableChat>().repositionNow = true;
		}
	}
	
	/// <summary>
	/// Expects the sender to be a GameObject whose parent carries a UIPanel.
	/// </summary>
	private void FixPanel(object sender, EventArgs e)
	{
		((GameObject)sender).transform.parent.GetComponent<UIPanel>().CheckVisibility = true;
	}
	
	/// <summary>
	/// Gift version of CreateMessage: clones GiftBlank, which already carries a ChatGiftMessage,
	/// and uses the same id scheme and duplicate check.
	/// </summary>
	public void CreateGift(int wndId, int mId, int idFrom, string nameFrom, int idTo, string nameTo, string date, string giftKey, int giftTitle)
	{
		string messageId = wndId + "_" + mId.ToString().PadLeft(10, '0');
		if (cacheMessages.Contains(messageId))
			return;
		
		GameObject go = (GameObject)Instantiate(GiftBlank.gameObject);
		go.GetComponent<UIDragPanelContents>().draggablePanel = cacheDragPanels[wndId];
		go.name = messageId;
		cacheMessages.Add(messageId);
		go.transform.parent = TablesMessages[wndId];
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		ChatGiftMessage cm = go.GetComponent<ChatGiftMessage>();
		cm.idFrom = idFrom;
		cm.nameFrom = nameFrom;
		cm.idTo = idTo;
		cm.nameTo = nameTo;		
		cm.dateLabel.text = date;
		
		// The gift image is drawn at 0.7 of its scale.
		cm.giftTexture.useScaleCoeff = true;
		cm.giftTexture.scaleCoeff = 0.7f;
		
		cm.giftTexture.TextureName = giftKey;
		
		string _fromColor = "[ff7070]";
		string _notFromColor = "[80e373]";
		
		if (idTo == 0)
			nameTo = string.Empty;
		
		string _to = nameTo.Trim() == string.Empty ? string.Empty : (_playerId == idTo ? _fromColor : _notFromColor) + nameTo + "[-] ";
		string _from  = nameTo.Trim() == string.Empty ? string.Empty : (_playerId == idFrom ? _fromColor : _notFromColor) + nameFrom + "[-] ";
		
		// Produces sender, the text for id 1809, the gift title in pink, the text for id 1828,
		// then the recipient.
		cm.textLabel.text = _from + " " + Locale.GetText(1809) + " [ffa9a9]" + Locale.GetText(giftTitle) + "[-] " + Locale.GetText(1828) + " " + _to;
		
		cm.dateLabel.functionNameOnRecalc = "OnRecalck" + wndId;
		cm.dateLabel.eventReciever = transform;
		
		if (wndId != currWndID)
			go.SetActiveRecursively(false);

		go.transform.parent.SendMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
		
		if (go.transform.parent != null)
		{ 
			go.transform.parent.GetComponent<UITableChat>().onEndReposition = FixPanel;
			go.transform.parent.GetComponent<UITableChat>().repositionNow = true;
		}
	}
#endregion	
	/// <summary>
	/// Order matters: ":))" is replaced before ":)", so ":))" becomes one lol sprite rather than a
	/// smile sprite followed by ")".
	/// </summary>
	internal static string ReplaceSmileyCodes(string text)
	{
		// Matching is case-sensitive; each case that should match needs its own Replace line.
		text = text.Replace(":))", "[i:sm_lol]");
		text = text.Replace(":)", "[i:sm_smiling]");
		text = text.Replace(":-)", "[i:sm_smiling]");
		
		text = text.Replace(":(", "[i:sm_sad]");
		text = text.Replace(":-(", "[i:sm_sad]");
		
		text = text.Replace(":D", "[i:sm_lol]");
		text = text.Replace(":-D", "[i:sm_lol]");
		text = text.Replace(":-d", "[i:sm_lol]");
		
		text = text.Replace(";)", "[i:sm_winking]");
		text = text.Replace(";-)", "[i:sm_winking]");
		
		text = text.Replace(";(", "[i:sm_crying]");
		text = text.Replace(";-(", "[i:sm_crying]");
		
		text = text.Replace(":*", "[i:sm_kissing]");
		text = text.Replace(":-*", "[i:sm_kissing]");
		
		text = text.Replace(":p", "[i:sm_tongue]");
		text = text.Replace(":P", "[i:sm_tongue]");
		text = text.Replace(":ð", "[i:sm_tongue]");
		text = text.Replace(":Ð", "[i:sm_tongue]");
		
		text = text.Replace(":o", "[i:sm_surprised]");
		text = text.Replace(":O", "[i:sm_surprised]");
		text = text.Replace(":î", "[i:sm_surprised]");
		text = text.Replace(":Î", "[i:sm_surprised]");
		
		text = text.Replace(":angry:", "[i:sm_angry]");
		
		text = text.Replace(":gold:", "[i:i_gold]");
		text = text.Replace(":shrooms:", "[i:i_shroo]");
		text = text.Replace(":heart:", "[i:i_br_heart]");
		text = text.Replace(":luck:", "[i:i_luck]");
		text = text.Replace(":bucks:", "[i:bucks]");
		text = text.Replace(":token:", "[i:i_token]");
		
		return text;
	}
	
	/// <summary>
	/// Reverse of ReplaceSmileyCodes for the picker: gives a code with a space on each side so it
	/// stands apart from typed text, or an empty string for unknown sprites.
	/// </summary>
	internal static string SmileNameToCode(string spriteName)
	{
		switch (spriteName)
		{
		case "sm_lol":
			return " :D ";
		case "sm_smiling":
			return " :) ";
		case "sm_sad":
			return " :( ";
		case "sm_winking":
			return " ;) ";
		case "sm_crying":
			return " ;( ";
		case "sm_kissing":
			return " :* ";
		case "sm_tongue":
			return " :P ";
		case "sm_surprised":
			return " :O ";
		case "sm_angry":
			return " :angry: ";
			
		case "i_gold":
			return " :gold: ";
		case "i_shroo":
			return " :shrooms: ";
		case "i_br_heart":
			return " :heart: ";
		case "i_luck":
			return " :luck: ";	
		case "bucks":
			return " :bucks: ";	
		case "i_token":
			return " :token: ";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Replaces the input's placeholder text, or appends to whatever the player has typed.
	/// </summary>
	private void OnReciveSmile(string spriteName)
	{
		string sampleText = SmileNameToCode(spriteName);
		if (chatInputLabel.text == chatInputLabel.GetDefaultText())
		{
			chatInputLabel.text = sampleText;
			return;
		}
		
		chatInputLabel.text += sampleText;
	}
	
	#region OnRecalck
	/// <summary>
	/// The this != null test uses Unity's overloaded equality, so a destroyed handler does nothing.
	/// </summary>
	private void OnRecalck0(UILabel lbl)
	{
		if (this != null)
			Windows[0].GetComponentInChildren<UITableChat>().repositionNow = true;
	}
	
	private void OnRecalck1(UILabel lbl)
	{
		if (this != null)
			Windows[1].GetComponentInChildren<UITableChat>().repositionNow = true;	
	}
	
	private void OnRecalck2(UILabel lbl)
	{
		if (this != null) 
			Windows[2].GetComponentInChildren<UITableChat>().repositionNow = true;
	}
	
	/// <summary>
	/// Opens a composer for the other party of the clicked entry; entries in the feedback tab are
	/// ignored.
	/// </summary>
	private void OnMessageClick(GameObject sender)
	{
		if (currWndID == 2)
			return;
		
		ChatGiftMessage cm = sender.GetComponent<ChatGiftMessage>();
		
		string name1 = cm.nameFrom;
		string name2 = cm.nameTo;
		int id1 = cm.idFrom;
		int id2 = cm.idTo;
		
		if (name1 == cache_null_name)
			name1 = string.Empty;
		
		if (name2 == cache_null_name)
			name2 = string.Empty;
		
		if (name2 == string.Empty && name1 == string.Empty)
			return;
		
		if (cm == null)
			return;
		
		// A message between two other named players opens a chooser, e.g. A (5) to B (6) seen by
		// player 9; the choice comes back through OnSelectDestination.
		if (name1 != string.Empty && name2 != string.Empty 
			&& id1 != World.GetCharacter().m_UserID_int && id2 != World.GetCharacter().m_UserID_int
			&& name2 != name1)
		{
			GameObject gow = World.CreateDialogSnapped("GUIInterface/GUISelectDestinationMessage", ScreenOptions.SelectDestinationMessage(), true, true);
			if (gow == null) 
				return;
			
			SelectDestinationMessageHandler sdmh = gow.GetComponent<SelectDestinationMessageHandler>();
			if (sdmh == null) 
				return;
			sdmh.name1 = name1;
			sdmh.name2 = name2;
			sdmh.id1 = cm.idFrom;
			sdmh.id2 = cm.idTo;
			sdmh.evenReciever = transform;
			sdmh.functionName = "OnSelectDestination";
			
			return;
		}
		
		// The player sent it, or there is no sender name, so reply to the recipient.
		if (id1 == World.GetCharacter().m_UserID_int || name1 == string.Empty)
		{
			if (id2 != World.GetCharacter().m_UserID_int && name2 != string.Empty)
			{
				if (World.UseDebugLog) Debug.LogWarning("cm.nameTo");
				Show(cm.idTo, cm.nameTo);
				return;
			}
		}
		
		// The player received it, or there is no recipient, so reply to the sender.
		if (id2 == World.GetCharacter().m_UserID_int || name2 == string.Empty)
		{
			if (id1 != World.GetCharacter().m_UserID_int && name1 != string.Empty)
			{
				Show(cm.idFrom, cm.nameFrom);
				return;
			}
		}
		
		// Sender and recipient share a name, so the sender is used.
		if (id2 != World.GetCharacter().m_UserID_int && name2 != string.Empty && name1 == name2)
		{
			Show(cm.idFrom, cm.nameFrom);
			return;
		}
	}
	
	private void OnSelectDestination(SelectDestinationMessageHandler sdmh)
	{
		// selected 1 picks the sender pair; any other value picks the recipient pair.
		Show(sdmh.selected == 1 ? sdmh.id1 : sdmh.id2, sdmh.selected == 1 ? sdmh.name1 : sdmh.name2);
	}
	#endregion

	private void GetMessages()
	{
		Packet packet = new GetChatMessagesPacket(pageNumber, 0);
		ServerHandler.QueuePacketWithCallback(packet, this.OnGetMessages);
	}
			
	/// <summary>
	/// Page change: the slider is locked and the personal entries are destroyed before the new page
	/// is requested.
	/// </summary>
	private void ReTurn()
	{
		sliderMessages.IsEnable(false);
		SetRightTables(0);
		
		ChatGiftMessage[] messages = Windows[0].GetComponentsInChildren<ChatGiftMessage>();
		panelMessages.enabled = false;
		foreach(var message in messages)
		{
			// Names must leave the cache, or the new page's entries with the same ids would be
			// skipped as duplicates.
			cacheMessages.Remove(message.name);
			Destroy(message.gameObject);
		}
		panelMessages.enabled = true;

		Packet packet = new GetChatMessagesPacket(pageNumber, 2);
		ServerHandler.QueuePacketWithCallback(packet, this.OnGetMessages);
	}
	
	private void GetChatOldMessages()
	{
		Packet packet = new GetChatMessagesPacket(pageNumber, 1);
		ServerHandler.QueuePacketWithCallback(packet, this.OnGetChatNewMessages);
	}
		
	private void GetChatNewMessages()
	{
		Packet packet = new GetChatMessagesPacket(pageNumber, 1);
		ServerHandler.QueuePacketWithCallback(packet, this.OnGetChatNewMessages);
	}
	
	private void Update()
	{
		// The flag is cleared even when the refresh is skipped, e.g. set 4 s after the last
		// reload, so no fetch follows until it is set again.
		if (needsRefresh)
		{
			needsRefresh = false;
			if ((DateTime.Now - lastUpdateClient).TotalMilliseconds > 6000)
			{
				GetChatNewMessages();
			}
		}
	}
	
	private void GetFeeds()
	{
		Packet packet = new GetFeedbackMessagesPacket();
		ServerHandler.QueuePacketWithCallback(packet, this.OnGetFeedBackMessages);
	}
	
	private void OnGetChatNewMessages(object sender, EventArgs ea)
	{
		// Replies can arrive after the screen is destroyed; Unity's null test stops the work then.
		if (this == null || sender == null)
			return;
		
		ReloadMessages(sender, true);
	}
	
	private void OnGetMessages(object sender, EventArgs ea)
	{
		if (this == null || sender == null)
			return;
		
		ReloadMessages(sender, false);
		// Re-enables the slider locked by ReTurn or OnSliderChange.
		sliderMessages.IsEnable(true);
	}
	
	private void OnSendSMS(object sender, EventArgs ea)
	{
		if (this == null || sender == null)
			return;
		
		ReloadMessages(sender, false);
		// Also clears the scroll bar's messageIsSent flag once the older chat reply is loaded.
		ChatScrollBar.messageIsSent = false;
	}
	
	private void OnGetFeedBackMessages(object sender, EventArgs ea)
	{
		if (this == null || sender == null)
			return;
		
		GetFeedMessages((ArrayList)sender);
	}
	
	bool last_get_message = false;
	/// <summary>
	/// The sender must be a Dictionary&lt;string, object&gt;, or the cast throws. my_messages go to
	/// tab 0; all_messages and old_messages go to tab 1.
	/// </summary>
	private void ReloadMessages(object sender, bool isUpdate)
	{
		if (this == null || sender == null)
			return;
		
		ArrayList messages = null;
		ArrayList my_messages = null;
		ArrayList old_messages = null;
		
		Dictionary<string, object> dict = (Dictionary<string, object>)sender;
		
		if (dict != null)
		{
			if (dict.ContainsKey("all_messages"))
				messages = (ArrayList)dict["all_messages"];
			
			if (dict.ContainsKey("my_messages"))
				my_messages = (ArrayList)dict["my_messages"];
			
			if (dict.ContainsKey("old_messages"))
				old_messages = (ArrayList)dict["old_messages"];
			
			if (dict.ContainsKey("total_pages"))
				sliderMessages.NumberOfSteps = (int)dict["total_pages"];
			
			if (dict.ContainsKey("last_update"))
			{
				// The stamp arrives boxed as int; unboxing it straight to uint would throw, so it
				// goes through int first.
				uint dateInt = (uint)(int)dict["last_update"];
				lastUpdateServer = Utility.GetDateTimeFromUnixTime(dateInt);
			}
			
			if (my_messages != null)
				ReloadMessages(my_messages, 0, false);
			
			if (messages != null)
				ReloadMessages(messages, 1, false);
			
			if (old_messages != null)
				ReloadMessages(old_messages, 1, true);
		}

		ChangeSlideText(pageNumber, sliderMessages.NumberOfSteps);
		lastUpdateClient = DateTime.Now;
		// Allows OnChatScrollEnd to ask for older chat again.
		last_get_message = false;
		
		// Only the open tab's table is re-laid out here.
		TablesMessages[currWndID].GetComponent<UITableChat>().repositionNow = true;
		TablesMessages[currWndID].BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
	}
	
	private void ReloadMessages(ArrayList list, int wnd, bool old_mess)
	{
		if (this == null)
			return;
		
		if (list == null)
			return;

		// Reverses the server's list in place, then builds the entries in that reversed order.
		list.Reverse();
		
		foreach(Dictionary<string, object> obj in list)
		{
			// Each item carries its payload under "chat".
			var chatItem = (Dictionary<string, object>)obj["chat"];
			if (this == null)
				return;
			
			ReloadMessages(chatItem, wnd);
		}
	}
	
	private void GetFeedMessages(ArrayList list)
	{
		if (list == null)
			return;
		
		if (this == null)
			return;
		
		// Destroys the empty-feedback label component as soon as any list arrives, even an empty
		// one.
		Destroy(emptyFeedBackText);
		
		foreach(Dictionary<string, object> obj in list)
		{
			// Feedback items carry their payload under "support" and go to tab 2.
			var chatItem = (Dictionary<string, object>)obj["support"];
			if (this == null) 
				break;
			
			ReloadMessages(chatItem, 2);
		}
	}
	
	/// <summary>
	/// Reads one message dictionary, with defaults for missing keys: empty text and date, the
	/// placeholder name and ids of 0.
	/// </summary>
	private void ReloadMessages(Dictionary<string, object> msg, int wndId)
	{
		string message = string.Empty;
		string date = string.Empty;
		
		string nameFrom = cache_null_name;
		string nameTo = cache_null_name;
		int idFrom = 0;
		int idTo = 0;
		int mId = 0;
		
		bool isGift = false;
		string giftKey = string.Empty;
		int giftTitle = 0;
		
		if (msg.ContainsKey("id"))
			mId = (int)msg["id"];
		
		if (msg.ContainsKey("message"))
			message = msg["message"].ToString();
		
		if (msg.ContainsKey("from_id"))
			idFrom = (int)msg["from_id"];
		
		if (msg.ContainsKey("to_id"))
			idTo = (int)msg["to_id"];
		
		// "from" and "to" are read after "from_id" and "to_id", so they win when both are present.
		if (msg.ContainsKey("from"))
			idFrom = (int)msg["from"];
		
		if (msg.ContainsKey("to"))
			idTo = (int)msg["to"];
		
		if (msg.ContainsKey("created_at"))
		{
			date = ConvertChatDate(msg["created_at"]);
		}
		
		if (msg.ContainsKey("extra"))
		{
			var an = (Dictionary<string, object>)msg["extra"];
			if (an.ContainsKey("name_from"))
				nameFrom = an["name_from"].ToString();
			if (an.ContainsKey("name_to"))
				nameTo = an["name_to"].ToString();
			
			// A gift_key is what makes the item a gift rather than text.
			if (an.ContainsKey("gift_key"))
			{
				giftKey = an["gift_key"].ToString();
				isGift = true;
			}
			
			if (an.ContainsKey("gift_title"))
			{
				giftTitle = (int)an["gift_title"];
			}
		}
		
		// Ignored senders get no entry, but their ids still move lastChatID below.
		if (!ChatIgnoreListHandler.FindContact(idFrom))
		{
			if (isGift)
				CreateGift(wndId, mId, idFrom, nameFrom, idTo, nameTo, date, giftKey, giftTitle);
			else
				CreateMessage(wndId, mId, idFrom, nameFrom, idTo, nameTo, date, message);
		}
		
		// Keeps the smallest chat-tab id, e.g. ids 120, 118 and 125 leave 118.
		if (wndId == 1)
		{
			if (lastChatID == -1)
				lastChatID = mId;
			
			if (lastChatID > mId)
				lastChatID = mId;
		}
	}
	
	/// <summary>
	/// Unix seconds, boxed as int, become a time for a date on or after today, e.g. "14:05", and a
	/// date for anything earlier. The ":" and "/" characters print the current culture's
	/// separators.
	/// </summary>
	public static string ConvertChatDate(object inputdate)
	{
		DateTime dt = DateTime.UtcNow;
		uint dateInt = (uint)(int)inputdate;
		
		dt = Utility.GetDateTimeFromUnixTime(dateInt);
		
		string result = string.Format("{0:HH:mm}", dt);

		if(dt < DateTime.Today)
		{
			result = string.Format("{0:dd/MM/yyyy}", dt);
		}

		return result;
	}
	
	private void OnSliderChangeEnd(UISlider sender)
	{
		// Slider steps are zero-based, so step 2 shows page 3.
		pageNumber = sender.currentStep + 1;
		ChangeSlideText(pageNumber, sender.NumberOfSteps);
		
		ReTurn();
	}
	
	/// <summary>
	/// Locks the slider while it moves; OnGetMessages unlocks it after the page reloads.
	/// </summary>
	private void OnSliderChange(UISlider sender)
	{
		sliderMessages.IsEnable(false);
	}
	
	private void ChangeSlideText(int cur, int total)
	{
		// Label shows the localized caption and then, e.g., "3/10".
		pageInfoLabel.text = Locale.GetText(1193) + "\n" + cur + "/" + total;
	}
	
	private bool SendMessageCheck(UIInput bi)
	{
		// Rejects blank input and unchanged placeholder text, compared after trimming.
		if (bi.text.Trim() == bi.GetDefaultText().Trim() || bi.text.Trim() == string.Empty)
			return false;
		
		return true;
	}
	
	private void OnClickSendChat()
	{
		// The coin check runs before the text is validated.
		if (!World.CheckCoinsAndWarn())
			return;
		
		if (!SendMessageCheck(chatInputLabel))
			return;
		
		string text = GUIChatMessageHandler.getValidatedChatInput(chatInputLabel.text);
		
		// Recipient id 0 with an empty name posts to public chat; the reply reloads through
		// OnGetChatNewMessages.
		Packet packet = new PostChatMessagePacket(0, string.Empty, text, pageNumber, false, false);
		ServerHandler.QueuePacketWithCallback(packet, this.OnGetChatNewMessages);
		// Restoring the placeholder makes SendMessageCheck refuse to send it again.
		chatInputLabel.text = chatInputLabel.GetDefaultText();
	}
	
	private void OnClickSendFeed()
	{
		if (!SendMessageCheck(feedInputLabel))
			return;
	
		string text = GUIChatMessageHandler.getValidatedFeedInput(feedInputLabel.text, 4096);
		
		Packet packet = new FeedbackPostPacket(text);
		ServerHandler.QueuePacketWithCallback(packet, this.OnSendFeedBack);
		feedInputLabel.text = feedInputLabel.GetDefaultText();
	}
	
	void OnSendFeedBack(object sender, EventArgs e)
	{
		// Ignores the post reply and requests the whole feedback list again.
		Packet packet = new GetFeedbackMessagesPacket();
		ServerHandler.QueuePacketWithCallback(packet, this.OnGetFeedBackMessages);
	}
	
	private void OnClickSendMessage()
	{
		Show(-1, string.Empty);
	}

	private void OnClickIgnoreList()
	{
		GameObject chatIgnoreList = World.CreateDialogSnapped("GUIInterface/GUIChatIgnoreList", ScreenOptions.ChatIgnoreList(), true, true);
		chatIgnoreList.GetComponent<ChatIgnoreListHandler>().Init(this.OnIgnoreListClosed);
	}

	void OnIgnoreListClosed(object sender, EventArgs e)
	{

	}
	
	/// <summary>
	/// Opens the message composer for a player id and name; id -1 opens it with the recipient
	/// reset.
	/// </summary>
	void Show(int id, string _name)
	{
		GameObject gow = World.CreateDialogSnapped("GUIInterface/GUIChatMessage", ScreenOptions.GuiRenderOnTop(), true, true);
		if (gow == null) 
			return;
	
		GUIChatMessageHandler cmh = gow.GetComponent<GUIChatMessageHandler>();
		
		if (cmh == null) 
			return;
		
		// The composer gets the page and a reload callback, and is told whether the personal tab
		// is open.
		cmh.Init(id, _name, pageNumber, this.OnGetChatNewMessages, currWndID == 0);

		if (id == -1)
			cmh.ResetTo();
	}
	
	void OnChatScrollEnd()
	{
		// Only one older-chat request may be pending; ReloadMessages clears the flag when a reply
		// is processed.
		if (!last_get_message)
		{
			if (World.UseDebugLog) Debug.LogWarning("111");
			last_get_message = true;
			
			// Sends the lowest chat id seen, or -1 if no chat entry was parsed yet.
			Packet packet = new GetOldChatMessagesPacket(lastChatID);
			ServerHandler.QueuePacketWithCallback(packet, this.OnSendSMS);
		}
		
	}
	
	private void OnClickOnline()
	{
		World.CreateDialogSnapped("GUIInterface/GUIChatOnline", ScreenOptions.ChatOnline(), true, true);
	}
}
