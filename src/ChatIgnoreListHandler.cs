using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat's ignore list. The list is loaded when the chat opens (entries "id" and "name"), and
/// messages from users on it are not shown. The window (GUIInterface/GUIChatIgnoreList) lists them
/// and takes a user off the list.
/// </summary>
public class ChatIgnoreListHandler : MonoBehaviour
{
	private static Dictionary<int, string> ignored = new Dictionary<int, string>();

	public UIGrid grid;
	public ChatIgnoreElement elementBlank;

	private EventHandler m_OnClosed;

	internal static bool FindContact(int id)
	{
		return ignored.ContainsKey(id);
	}

	internal static void AddContact(int id, string name)
	{
		ignored[id] = name;
	}

	internal static void LoadIgnoredList()
	{
		ServerHandler.QueuePacketWithCallback(new GetIgnoredListPacket(), new EventHandler(OnIgnoredListLoaded));
	}

	private static void OnIgnoredListLoaded(object sender, EventArgs e)
	{
		if (sender == null)
		{
			return;
		}
		ignored.Clear();
		foreach (Dictionary<string, object> entry in (ArrayList)sender)
		{
			ignored[Convert.ToInt32(entry["id"])] = (string)entry["name"];
		}
	}

	internal void Init(EventHandler onClosed)
	{
		m_OnClosed = onClosed;
		elementBlank.gameObject.SetActiveRecursively(false);
		foreach (KeyValuePair<int, string> contact in ignored)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, elementBlank.gameObject);
			go.SetActiveRecursively(true);
			ChatIgnoreElement element = go.GetComponent<ChatIgnoreElement>();
			element.chatIgnoreListHandler = this;
			element.UserId = contact.Key;
			element.labelName.text = contact.Value;
		}
		grid.repositionNow = true;
	}

	/// <summary>
	/// The delete button of an entry: the user is taken off the list.
	/// </summary>
	internal void OnOnlineElementClick(ChatIgnoreElement element)
	{
		int id = element.UserId;
		ignored.Remove(id);
		Destroy(element.gameObject);
		grid.repositionNow = true;
		ServerHandler.QueuePacket(new RemoveFromIgnoreListPacket(id));
	}

	private void OnCloseClick()
	{
		Destroy(gameObject);
	}

	private void OnGlobalEscapeClick()
	{
		OnCloseClick();
	}

	private void OnDestroy()
	{
		if (m_OnClosed != null)
		{
			m_OnClosed(this, null);
		}
	}
}
