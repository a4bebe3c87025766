using System;
using UnityEngine;

/// <summary>
/// The message window (GUIInterface/GUIChatMessage): a recipient, a private switch and the text.
/// A private message goes to the recipient only; otherwise it is posted to the chat addressed to
/// them. The recipient can be put on the ignore list from here, unless the window was opened from
/// their own profile or battle (lockPlayerInfo).
/// </summary>
public class GUIChatMessageHandler : MonoBehaviour
{
	private const int chatMaxLength = 256;

	public UILabel labelTo;
	public UIInput inputTo;
	public UIInput inputText;
	public UICheckbox checkPrivate;
	public Transform buttonIgnore;

	internal bool lockPlayerInfo;

	private int m_IdTo;
	private int m_Page = 1;
	private EventHandler m_OnSent;

	/// <summary>
	/// NGUI markup is taken out, so a message cannot colour or picture itself; the text is trimmed
	/// to maxLength.
	/// </summary>
	internal static string getValidatedFeedInput(string text, int maxLength)
	{
		text = text.Replace("[", string.Empty).Replace("]", string.Empty).Trim();
		if (text.Length > maxLength)
		{
			text = text.Substring(0, maxLength);
		}
		return text;
	}

	internal static string getValidatedChatInput(string text)
	{
		return getValidatedFeedInput(text, chatMaxLength);
	}

	internal void Init(int id, string name, bool isPrivate)
	{
		Init(id, name, m_Page, null, isPrivate);
	}

	internal void Init(int id, string name, int page, EventHandler onSent, bool isPrivate)
	{
		m_IdTo = id;
		m_Page = page;
		m_OnSent = onSent;
		labelTo.text = name;
		inputTo.text = name;
		checkPrivate.isChecked = isPrivate;
	}

	/// <summary>
	/// A message from a profile stays private.
	/// </summary>
	internal void InitPrivateStart()
	{
		checkPrivate.isChecked = true;
		checkPrivate.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// A new message with no recipient yet: the name is typed in.
	/// </summary>
	internal void ResetTo()
	{
		m_IdTo = 0;
		labelTo.text = string.Empty;
		inputTo.text = string.Empty;
	}

	private void Start()
	{
		buttonIgnore.gameObject.SetActiveRecursively(!lockPlayerInfo && m_IdTo > 0);
	}

	private void OnSendClick()
	{
		string text = getValidatedChatInput(inputText.text);
		if (text == string.Empty)
		{
			return;
		}
		string nameTo = inputTo.text.Trim();
		// PostChatMessagePacket carries the private flag (PrivateMessagePacket drops it).
		Packet packet = new PostChatMessagePacket(m_IdTo, nameTo, text, m_Page, false, checkPrivate.isChecked);
		ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnSent));
		Destroy(gameObject);
	}

	/// <summary>
	/// A refused send (an unknown name, too low a level) brings no messages to show.
	/// </summary>
	private void OnSent(object sender, EventArgs e)
	{
		if (m_OnSent != null && !(sender is ServerErrorResponse))
		{
			m_OnSent(sender, e);
		}
	}

	private void OnIgnoreClick()
	{
		ChatIgnoreListHandler.AddContact(m_IdTo, labelTo.text);
		ServerHandler.QueuePacket(new IgnoreUserPacket(m_IdTo));
		Destroy(gameObject);
	}

	private void OnCloseClick()
	{
		Destroy(gameObject);
	}

	private void OnGlobalEscapeClick()
	{
		Destroy(gameObject);
	}
}
