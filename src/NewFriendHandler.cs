/*
 * Runs a dialog for adding a friend. Init fills in the name label or shows prompt text. Adding
 * checks the typed name and sends a friendship request. The server reply shows a success dialog,
 * calls the close callback and destroys the dialog. Backspace closes the dialog and Return submits
 * it.
 */
using System;
using GUIJalrizo;
using UnityEngine;

public class NewFriendHandler : MonoBehaviour
{
	private int friendId;
	private string friendName;
	private ElementBase.ClickEventDelegate closeCallback;
	public UILabel labelName;
	public UILabel labelText;
	public NewFriendHandler()
	{
		friendId = -1;
		friendName = string.Empty;
	}
	internal void Init(int id, string name)
	{
		friendId = id;
		SetName(name);
	}
	internal void Init(ElementBase.ClickEventDelegate onClose)
	{
		closeCallback = onClose;
	}
	private void SetName(string name)
	{
		friendName = name;
		// An empty name shows localized prompt texts. Otherwise the name is shown and the label's
		// parent collider becomes a trigger.
		if (string.IsNullOrEmpty(friendName))
		{
			labelName.LocaleID = 1345;
			labelText.LocaleID = 1361;
			return;
		}
		labelText.LocaleID = 1372;
		labelName.text = friendName;
		labelName.transform.parent.collider.isTrigger = true;
	}
	private void OnBackClick()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
	private void OnAddClick()
	{
		// Prompt text or blank input restores the prompt. A name matching the player's own,
		// ignoring case and surrounding spaces, shows a notice instead.
		if (labelName.text == Locale.GetText(1345) || labelName.text.Trim() == string.Empty)
		{
			labelName.LocaleID = 1345;
			return;
		}
		if (labelName.text.ToUpper().Trim() == World.Instance.Character.GetPlayerName().ToUpper().Trim())
		{
			Dlg.ShowDialogWindowNGUI(new WrapWndParams(1358)
			{
				IconName = "ib_notice",
				Message = Locale.GetText(1238),
				Caption = Locale.GetText(1358),
				sound = EDialogSound.ui_negative
			});
			return;
		}
		friendName = labelName.text;
		Packet packet2 = new SendFriendshipPacket(friendId, labelName.text);
		ServerHandler.QueuePacketWithCallback(packet2, delegate
		{
			// Unity's overloaded equality makes a component destroyed before the reply compare
			// equal to null, so the callback stops.
			if (this == null)
			{
				return;
			}
			World.FriendsChanged = true;
			string text = Locale.GetText(1332);
			text = text.Replace("&name", ColorManager.GetColorHTML(EColor.playerName) + friendName + "[-]");
			Dlg.ShowDialogWindowNGUI(new WrapWndParams(1332)
			{
				IconName = "ib_success",
				Message = Locale.GetText(1331),
				Caption = text,
				sound = EDialogSound.ui_positive
			});
			if (closeCallback != null)
			{
				closeCallback(null, null);
			}
			OnBackClick();
		});
	}
	private void OnGlobalKeyClick(KeyCode key)
	{
		if (key == KeyCode.Backspace)
		{
			OnBackClick();
		}
		if (key == KeyCode.Return)
		{
			OnAddClick();
		}
	}
}
