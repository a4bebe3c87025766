/*
 * Runs a guild screen with two windows: windows[0] lists existing guilds and windows[1] is the
 * creation form. Start requests the guild list and fills the table from a template row, or
 * restores form inputs saved before a trip to the flag editor. The create button checks the price,
 * the name and the description before queuing a create packet. A successful reply for the current
 * character stores the guild id, fires guildCreatedHandler, shows a dialog and requests upgrade
 * data.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class GuildCreateHandler : MonoBehaviour
{
	public Transform guildLineBlank;
	public UITableChat guildTable;
	public Transform[] windows;
	public UIInput inputGuildName;
	public UIInput inputGuildDescription;
	public GuildFlag guildFlag;
	
	internal System.EventHandler guildCreatedHandler;

	public UILabel labelCreateCost;
	
	/// <summary>
	/// Keys "flag", "inputGuildName" and "inputGuildDescription" match those written by
	/// OnEditFlagClick; null means a fresh visit.
	/// </summary>
	internal Dictionary<string, string> savedInputs;	
	private GameObject hintGlow = null;
	private int createPriceShrooms = 10;
	private void Awake()
	{		
		// The template row stays hidden until a guild arrives, so an empty list shows no blank
		// row.
		guildLineBlank.gameObject.SetActiveRecursively(false);

		var mset = (GuildCreatePrice)PriceRegistry.GetPrice(ConfigKey.guild_create_price);
		// The price is taken from the second entry of cost_, and the field's default of 10 is
		// replaced here.
		int createPrice = mset.cost_[1];
		createPriceShrooms = createPrice;

		
		labelCreateCost.text = Locale.GetText(1279).Replace("&value",
			 ColorManager.GetColorNGUI(EColor.shrooms) + createPriceShrooms + "[-] [i:i_shroo]");


	}

	void Start()
	{
		Packet packet = new GuildListRequestPacket();
		ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnGetGuildsList));
		if ( savedInputs == null)
		{
			NGUITools.SetActiveTransform(windows, 0);
			guildFlag.SetRandom();
		}
		else
		{
			NGUITools.SetActiveTransform(windows, 1);
		
			// A flag just edited in the editor wins over the flag saved in savedInputs.
			if (FlagEditorController.editedFlag != string.Empty)
			{
				guildFlag.ApplyFlag(FlagEditorController.editedFlag);
			}
			else if (savedInputs.ContainsKey("flag"))
				guildFlag.ApplyFlag(savedInputs["flag"]);

			if (savedInputs.ContainsKey("inputGuildName"))
				inputGuildName.text = savedInputs["inputGuildName"];
			if (savedInputs.ContainsKey("inputGuildDescription"))
				inputGuildDescription.text = savedInputs["inputGuildDescription"];
		
		}
	}

	private void OnGetGuildsList(object sender, EventArgs e)
	{
		if (World.UseDebugLog)
			UnityEngine.Debug.LogWarning("OnGetGuildsList");
		// Unity's overloaded equality makes a destroyed handler compare equal to null, so a late
		// server reply is dropped.
		if (this == null)
			return;
		var gotData = (System.Collections.ArrayList)sender;
		if (gotData == null)
		{
			return;
		}
		bool first = false;
		foreach (Dictionary<string, object> item in gotData)
		{
			if (!item.ContainsKey("guild"))
				continue;
			var guildData = (Dictionary<string, object>)item["guild"];
			Transform grTrans;
			// The first guild fills the template itself, and every later guild gets a clone under
			// the same parent. With three guilds, this gives the template plus two copies.
			if (!first)
			{
				grTrans = guildLineBlank;
				first = true;
			}
			else
			{
				grTrans = ((GameObject)Instantiate(guildLineBlank.gameObject)).transform;
			}
			grTrans.parent = guildLineBlank.parent;
			grTrans.localPosition = Vector3.zero;
			grTrans.localScale = Vector3.one;
			grTrans.gameObject.SetActiveRecursively(true);
			var gl = grTrans.GetComponent<GuildTabLineHandler>();

			gl.guildId = (int)guildData["id"];
			gl.guildName = guildData["name"].ToString();
			gl.flagName = guildData["flag"].ToString();
			if (World.UseDebugLog)
				UnityEngine.Debug.LogWarning("OnGetGuildsList   gl.GuildName = " + gl.guildName);
		}
		// Rows are placed at the zero position, so the table has to lay them out again.
		guildTable.repositionNow = true;
		
	}

	private void OnCreateGuildClick()
	{
		// A guild needs level 10, as the dialog states.
		if (World.GetCharacter().GetLevel() < 10)
		{

			var dlgParams = new WrapWndParams
						{
							WindowId = 1376,
							Message = Locale.GetText(1692),
							sound = EDialogSound.ui_negative,
							Caption = Locale.GetText(1376).
								Replace("&level", ColorManager.GetColorNGUI(EColor.level) + "10[-]"),
							IconName = "ib_notice",
							Buttons = new System.Collections.ArrayList{EButton.Back}
						};
			Dlg.ShowDialogWindowNGUI(dlgParams);

			return;
		}
		NGUITools.SetActiveTransform(windows, 1);
		UpdateScrollView(windows[1]);
	}

	private void OnCreateClick()
	{
		if (World.GetCharacter().GetExperience() < createPriceShrooms)
		{
			Dlg.ShowDialogWindowNGUI(211);
			return;
		}
		// An untouched field still shows its default text and is rejected like an invalid name.
		if (inputGuildName.text == inputGuildName.GetDefaultText())
		{
			Dlg.ShowDialogWindowNGUI(209);
			return;
		}

		if (!IsGuildNameValid(inputGuildName.text))
		{
			Dlg.ShowDialogWindowNGUI(209);
			return;
		}

		// The limit is inclusive: a 250-character description passes, and one of 251 characters
		// shows dialog 210.
		if (inputGuildDescription.text.Length > 250)
		{
			Dlg.ShowDialogWindowNGUI(210);
			return;
		}

		

		Packet packet = new GuildCreatePacket(
			inputGuildName.text,
			inputGuildDescription.text,
			guildFlag.FlagName.ToLower()
			);
		ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnGuildCreated));
		
	}

	internal static bool IsGuildNameValid(string name)
	{
		if (name == null)
			return false;
		// The name must have 3 to 15 ASCII letters or digits. "Ab1" passes, while "My Guild" fails
		// on its space, and a 16-character name fails on length.
		return Regex.IsMatch(name, @"^[a-zA-Z0-9]{3,15}$");
	}

	private void OnGuildCreated(object sender, EventArgs e)
	{
		if (this == null || sender == null)
			return;
		var guildCreate = (FightRecord)sender;
		// Replies about guilds created by other characters are ignored.
		if (guildCreate.CreatorId == World.GetCharacter().m_UserID_int)
		{
			World.GetCharacter().SetGuildId(guildCreate.Id);
			
			if (guildCreatedHandler != null)
				guildCreatedHandler(null, null);
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("name", guildCreate.Name);
			Dlg.ShowDialogWindowNGUI(212, dict, null);
			Packet packet = new GetGuildUpgradeDataPacket();
			ServerHandler.QueuePacket(packet);
		}
	}

	private void OnBackClick()
	{
		NGUITools.SetActiveTransform(windows, 0);
		UpdateScrollView(windows[0]);
	}

	private void OnEditFlagClick()
	{
		// Inputs are stored under the keys that Start reads back through savedInputs when the
		// screen returns.
		ScreenState screenParam = new ScreenState();
		var data = new Dictionary<string, string>();
		data.Add("flag", guildFlag.FlagName);
		data.Add("inputGuildName", inputGuildName.text);
		data.Add("inputGuildDescription", inputGuildDescription.text);
		screenParam.state = data;
		// The screen switch has to come first, because the next line casts the new current screen
		// to the flag editor.
		World.GoToScreenWithData(EScreenID.guild_falg_editor, screenParam);

		((GuildFlagEditorScreen)World.GetCurrentScreenBase()).SetFlag(guildFlag.FlagName);
	}

	private void OnFinishFlagEdit(string flagName)
	{
		guildFlag.ApplyFlag(flagName);
	}

	private void UpdateScrollView(Transform trans)
	{
		// After a window switch, each sliced sprite in that window gets its UVs rebuilt.
		var sprites = trans.GetComponentsInChildren<UISlicedSprite>();
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].UpdateUVs(true);
		}
		
	}
}
