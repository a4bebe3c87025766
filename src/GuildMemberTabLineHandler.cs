/*
 * Row for one guild member or applicant, with fields filled before Start copies the name and level
 * into the labels. The info button opens a profile dialog for memberId. The invite button asks for
 * confirmation, sends an accept request, and on a response notifies parent objects.
 */
using System;
using System.Collections;
using UnityEngine;

public class GuildMemberTabLineHandler : MonoBehaviour
{
	internal int memberId = 0;
	internal int level = 0;
	internal string memberName = string.Empty;
	public UILabel labelName;
	public UILabel labelLevel;
	public UISprite statusSprite;
	public UILabel labelGold;
	public UILabel labelShrooms;

	internal EGuildMemberStatus status;

	void Start()
	{
		if (labelName != null)
			labelName.text = memberName;

		if (labelLevel != null)
			labelLevel.text = level.ToString();
	}

	/// <summary>
	/// Members get no icon, while leaders and vice leaders each get their own sprite. Other
	/// statuses only update the field.
	/// </summary>
	private void SetMemberStatus(EGuildMemberStatus _memberStatus)
	{
		status = _memberStatus;
		if (statusSprite != null)
		{
			switch (status)
			{
				case EGuildMemberStatus.member:
					statusSprite.gameObject.SetActiveRecursively(false);
					break;
				case EGuildMemberStatus.leader:
					statusSprite.gameObject.SetActiveRecursively(true);
					statusSprite.spriteName = "guild_ic_lead";
					break;
				case EGuildMemberStatus.viceleader:
					statusSprite.gameObject.SetActiveRecursively(true);
					statusSprite.spriteName = "guild_ic_vice_lead_on";
					break;
			}
		}
	}

	private void OnInfoClick()
	{
		GameObject go = World.CreateDialogSnapped("GUIInterface/GUIPlayerProfile", ScreenOptions.GetGuiRoot(), true, true);
		if (go == null)
			return;

		UserProfileHandler userProfile = go.GetComponent<UserProfileHandler>();
		if (userProfile == null)
			return;

		userProfile.RequestProfile(memberId, true, true, false);
	}

	private void OnDeteleClick()
	{
		WrapWndParams param = new WrapWndParams(1880);
		param.Message = Locale.GetText(688);
		param.IconName = "ib_confirm";
		// The caption puts the member's name in place of "&name".
		param.Caption = Locale.GetText(1880).Replace("&name", memberName);
		param.Buttons = new System.Collections.ArrayList { EButton.Yes, EButton.No };
		param.ResultHandler = OnConfirmThrowOutUserResult;
		Dlg.ShowDialogWindowNGUI(param);
	}

	private bool OnConfirmThrowOutUserResult(object sender, EButton btn)
	{
		// Returns true whatever button was pressed.
		return true;
	}

	private void OnInviteClick()
	{
		WrapWndParams param = new WrapWndParams(1879);
		param.Message = Locale.GetText(688);
		param.IconName = "ib_confirm";
		param.Caption = Locale.GetText(1879).Replace("&name", memberName);
		param.Buttons = new System.Collections.ArrayList { EButton.Yes, EButton.No };
		param.ResultHandler = OnConfirmInviteUserResult;
		Dlg.ShowDialogWindowNGUI(param);
	}

	private bool OnConfirmInviteUserResult(object sender, EButton btn)
	{
		// Only Yes sends the accept request, and the method returns true for every button.
		if (btn == EButton.Yes)
		{
			Packet packet = new AcceptGuildRequestPacket(memberId);
			ServerHandler.QueuePacketWithCallback(packet, OnClanAccepted);
		}
		return true;
	}

	private void OnClanAccepted(object sender, System.EventArgs e)
	{
		// A destroyed row or an empty response skips the upward notification.
		if (this == null || sender == null)
			return;

		// SendMessageUpwards calls OnGetAcceptOnRequest on this object and on each ancestor that
		// defines it.
		SendMessageUpwards("OnGetAcceptOnRequest");
	}

	private void OnSetViceClick()
	{
	}
}
