/*
 * Runs the guild headquarters screen, which has four tab windows: guild info editing, headquarters
 * upgrade levels, a list of guilds and a guild war list. Clicking a tab stores its index in a
 * static field, shows the matching window and calls that tab's reload method. Each reload method
 * fills its table from local data, or queues a server packet whose callback builds the rows. Table
 * rows are cloned from a hidden template line, and the table is told to reposition afterwards. The
 * info tab fills its fields from savedInputs when that dictionary is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIguildHqHandler : BaseScreenHandler
{
	/// <summary>
	/// Tab ids are used as indexes both into windows, through SetActiveTransform, and into
	/// tabsButtons.
	/// </summary>
	const int TabInfo = 0;
	const int TabUpgrade = 1;
	const int TabGuildList = 2;
	const int TabGuildWar = 3;

	public Transform[] windows;
	public UITabButton[] tabsButtons;
	
	/// <summary>
	/// Static, so it outlives a single screen instance: reopening the screen returns to the last
	/// tab shown, or to the upgrade tab the first time.
	/// </summary>
	static int currentTabID = TabUpgrade;

	public GuildFlag guildFlag;
	public UIInput inputGuildName;
	public UIInput inputGuildDescription;
	public UILabel editLabelFame;
	public UILabel editLabelWarPoint;
	public UISlicedSprite spriteBgName;
	public UISlicedSprite spriteBgDescr;

	public Transform upgradeLineBlank;
	public UITableChat upgradeTable;
	public UILabel labelTreasury;

	public Transform guildLineBlank;
	public UITableChat guildTable;
	/// <summary>
	/// Set in Start, so the first visit to the guild list tab in each screen instance always asks
	/// the server.
	/// </summary>
	bool needReloadGuildList;
	public UIInput inputGuildFind;

	public Transform guildWarLineBlank;
	public UITableChat guildWarTable;
	bool needReloadGuildWarList;

	/// <summary>
	/// Looked up by the keys "inputGuildName" and "inputGuildDescription", the same keys
	/// OnEditFlagClick writes.
	/// </summary>
	internal Dictionary<string, string> savedInputs;

	void Awake()
	{
		// The template row stays hidden until a guild list reply fills it.
		guildLineBlank.gameObject.SetActiveRecursively(false);
		inputGuildFind.SetDefaultText(Locale.GetText(1758));
	}

	protected override void Start()
	{
		base.Start();
		FightRecord.SetTreasuryContent(labelTreasury);
		
		needReloadGuildList = true;
		// OnTabClick shows the window and loads its data; SelectTab only marks the tab button.
		OnTabClick(currentTabID);
		SelectTab(currentTabID);
	}

	void SelectTab(int id)
	{
		// The button is only marked when more than two tab buttons are assigned.
		if (tabsButtons != null && tabsButtons.Length > 2)
		{
			tabsButtons[id].isSelected = true;
		}
	}

	void OnTabClick(int id)
	{
		currentTabID = id;
		
		NGUITools.SetActiveTransform(windows, id);
		
		switch (id)
		{
		case TabInfo:
			ReloadInfoTab();
			break;
		case TabUpgrade:
			ReloadUpgradeTab();
			break;
		case TabGuildList:
			ReloadGuildListTab();
			break;
		case TabGuildWar:
			ReloadGuildWarListTab();
			break;
		default:
			break;
		}
	}

	void ReloadInfoTab()
	{
		// A flag design saved by the editor takes priority over the guild's stored flag.
		if (FlagEditorController.m_SavedFlagDesignId != string.Empty)
			guildFlag.ApplyFlag(FlagEditorController.m_SavedFlagDesignId);
		else
			guildFlag.ApplyFlag(World.OwnGuild.Flag);

		editLabelFame.text = Locale.GetText(1844) + ": [i:i_glory] 50  ";
		editLabelWarPoint.text = Locale.GetText(1845) + ": [i:i_fist] 100  ";

		inputGuildName.text = World.OwnGuild.Name;
		inputGuildDescription.text = World.OwnGuild.Description;

		// Saved inputs overwrite the name and description just read from World.OwnGuild.
		if (savedInputs != null)
		{
			if (savedInputs.ContainsKey("inputGuildName"))
				inputGuildName.text = savedInputs["inputGuildName"];
			
			if (savedInputs.ContainsKey("inputGuildDescription"))
				inputGuildDescription.text = savedInputs["inputGuildDescription"];
		}

		// Орг ранг ниже заместителя, можно только смотреть название/описание
		if (!World.OwnGuild.IsLeader())
		{
			inputGuildName.transform.GetComponent<BoxCollider>().isTrigger = true;
			inputGuildDescription.transform.GetComponent<BoxCollider>().isTrigger = true;

			spriteBgName.spriteName = "textfield_emp";
			spriteBgDescr.spriteName = "textfield_emp";
		}
	}

	void OnEditFlagClick()
	{
		ScreenState backupScreen = new ScreenState();

		// These keys match the ones ReloadInfoTab looks up in savedInputs.
		Dictionary<string, string> inputs = new Dictionary<string, string>();
		inputs.Add("inputGuildName", inputGuildName.text);
		inputs.Add("inputGuildDescription", inputGuildDescription.text);

		backupScreen.state = inputs;

		// The cast on the next line assumes the flag editor is already the current screen right
		// after this call.
		World.GoToScreenWithData(EScreenID.guild_falg_editor, backupScreen);
		((GuildFlagEditorScreen)World.GetCurrentScreenBase()).SetEditedFlag(guildFlag.FlagName);
	}

	void OnSaveClick()
	{
		bool needSave = false;

		// Both sides are trimmed and lowercased, so editing "Wolves " to "wolves" counts as
		// unchanged and sends nothing.
		if (inputGuildName.text.Trim().ToLower() != World.OwnGuild.Name.Trim().ToLower())
		{
			needSave = true;
		}

		if (inputGuildDescription.text.Trim().ToLower() != World.OwnGuild.Description.Trim().ToLower())
		{
			needSave = true;
		}
		
		if (guildFlag.FlagName.Trim().ToLower() != World.OwnGuild.Flag.Trim().ToLower())
			needSave = true;

		if (!needSave)
			return;

		if (!GuildCreateHandler.IsGuildNameValid(inputGuildName.text))
		{
			Dlg.ShowDialogWindowNGUI(209);
			return;
		}

		// The limit is checked on the untrimmed text, so surrounding spaces count toward the 250
		// characters.
		if (inputGuildDescription.text.Length > 250)
		{
			Dlg.ShowDialogWindowNGUI(210);
			return;
		}

		Packet packet = new GuildUpdatePacket(inputGuildName.text, inputGuildDescription.text, guildFlag.FlagName.ToLower());
		ServerHandler.QueuePacketWithCallback(packet, new System.EventHandler(OnCL_GUILD_REPLY_EDIT_CHANGE));
	}

	void OnCL_GUILD_REPLY_EDIT_CHANGE(object sender, System.EventArgs e)
	{
		// Unity's == reports a destroyed object as null, so a reply that arrives after the screen
		// is gone is ignored.
		if (this == null || sender == null)
			return;

		// обновление валюты
		FightRecord.SetTreasuryContent(labelTreasury);
	}

	void OnFinishFlagEdit(string flagName)
	{
		guildFlag.ApplyFlag(flagName);
	}

	void FixTabsUVs(Transform trans)
	{
		UISlicedSprite[] buttons = trans.GetComponentsInChildren<UISlicedSprite>();

		for (int i = 0; i < buttons.Length; i++)
			buttons[i].UpdateUVs(true);
	}

	#region TAB UPGRADE
	void ReloadUpgradeTab()
	{
		FightRecord.SetTreasuryContent(labelTreasury);

		// The template is hidden before the table is rebuilt, so it is never shown as a row
		// itself.
		upgradeLineBlank.gameObject.SetActiveRecursively(false);

		// The current level is also the index of the row that gets highlighted below.
		int current_level = World.Instance.Character.GetBuildingLevel(EBuildings.guild_hq);
		TableManager.TableData aData= TableManager.GetCostData(EBuildings.guild_hq);
		string[] currentUpgrID = (aData != null && aData.HTMLTable != null && current_level >= 0 && current_level < aData.HTMLTable.Count) ? aData.HTMLTable[current_level].ToArray() : null;
		
		var objs = upgradeTable.GetComponentsInChildren<UpTableItemHandler>();
		for (int i = 0; i < objs.Length; i++)
		{
			if (objs[i].transform != upgradeLineBlank)
				DestroyImmediate(objs[i].gameObject);
		}

		if (aData != null && aData.HTMLTable != null && aData.HTMLTable.Count > 0)
		{
			if (aData.HTMLTable.Count > 0)
			{
				int lenght = aData.HTMLTable.Count;
				for (int i = 0; i < lenght; i++)
				{
					var newObject = (Transform)Instantiate(upgradeLineBlank);

					if (newObject != null)
					{
						// Names are zero-padded to two digits, for example row 3 becomes
						// "Item_03".
						newObject.name = "Item_" + i.ToString().PadLeft(2, '0');
						newObject.parent = upgradeTable.transform;
						newObject.localScale = upgradeLineBlank.localScale;
						newObject.localPosition = Vector3.zero;
						newObject.gameObject.SetActiveRecursively(true);
						
						// The drag component and the solid collider let a row drag the scroll
						// panel it sits in.
						newObject.gameObject.AddComponent<UIDragPanelContents>();
						BoxCollider bc = NGUITools.AddWidgetCollider(newObject.gameObject);
						bc.isTrigger = false;
	
						var handler = newObject.GetComponent<UpTableItemHandler>();

						string[] upID = aData.HTMLTable[i].ToArray();
							
						// Column 1 holds the upgrade time in hours. It is only rewritten when the
						// row has more than two columns and the value parses as an integer. For
						// example, "48" gives 48/24 = 2, which becomes "2 " plus text 1840, while
						// "10" gives 0 days and becomes "10 " plus text 1841.
						if (upID.Length > 2)
						{
							string timeToUp = upID[1];
							int timeH = 0;
							if (int.TryParse(timeToUp, out timeH))
							{
								int days = timeH/24;
								if (days >= 1)
									upID[1] = days.ToString() + " " + Locale.GetText(1840);
								else
									upID[1] = upID[1] + " " + Locale.GetText(1841);
							}
						}

						string color="c_whi";
						// Only the row whose index equals the current building level is coloured
						// green.
						if (current_level==i)
							color="c_gre";

						handler.Init(upID, color);

					}
				}
			}
		}

		upgradeTable.repositionNow = true;
	}
	
	void OnUpgradeClick()
	{	
		// When the upgrade can't be afforded, no request is sent and nothing is shown.
		if (BuildingRules.CanAfford(EBuildings.guild_hq)==false) 
			return;
		
		Packet packet = new GuildUpgradeRequest(EBuildings.guild_hq);
		ServerHandler.QueuePacketWithCallback(packet, new System.EventHandler(OnGUPGB_QUERY_UPGRADE_NEXT_LEVEL));
	}
	
	void OnGUPGB_QUERY_UPGRADE_NEXT_LEVEL(object sender, System.EventArgs e)
	{
		// A non-null reply rebuilds the table, which also refreshes the treasury label.
		if (sender!=null)
			ReloadUpgradeTab();
	}
	#endregion


	#region TAB GUILD
	void ReloadGuildListTab()
	{
		guildLineBlank.gameObject.SetActiveRecursively(false);

		// The server is only asked when the table is empty or a reload was flagged. Otherwise the
		// rows from the last reply are kept and only repositioned.
		if (guildTable.transform.childCount == 0 || needReloadGuildList)
		{
			// удалить все элементы
			var objs = guildTable.GetComponentsInChildren<GuildTabLineHandler>();
			// GetComponentsInChildren skips inactive objects, so the template hidden just above
			// survives this cleanup.
			for (int i = 0; i < objs.Length; i++)
				DestroyImmediate(objs[i].gameObject);

			// отправка запроса
			Packet packet = new GuildListRequestPacket();
			ServerHandler.QueuePacketWithCallback(packet, new System.EventHandler(OnGetGuildsList));

			// Cleared so later tab switches reuse the existing rows instead of asking again.
			needReloadGuildList = false;
		}
		else
		{
			// перестроить таблицу
			guildTable.repositionNow = true;
		}
	}

	void OnGetGuildsList(object sender, System.EventArgs e)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("OnGetGuildsList");
		
		if (this == null)
			return;

		// The reply is expected as an ArrayList of dictionaries. Each entry's "guild" value is
		// another dictionary holding "id", "name" and "flag".
		ArrayList packetReceivedList = (ArrayList)sender;
		if (packetReceivedList == null)
			return;
		
		bool isBlankUsed = false;

		foreach (Dictionary<string, System.Object> gInfo in packetReceivedList)
		{
			if (!gInfo.ContainsKey("guild"))
				continue;
			
			Dictionary<string, System.Object> guildData = (Dictionary<string, System.Object>)gInfo["guild"];
			
			Transform newObject;
			
			// The first guild reuses the template itself, and every later guild gets a clone of
			// it.
			if (isBlankUsed == false)
			{
				newObject = guildLineBlank;
				isBlankUsed = true;				
			}
			else
			{
				newObject = (Instantiate(guildLineBlank.gameObject) as GameObject).transform;
			}

			newObject.parent = guildLineBlank.parent;
			newObject.localPosition = Vector3.zero;
			newObject.localScale = Vector3.one;
			newObject.gameObject.SetActiveRecursively(true);

			GuildTabLineHandler ist = newObject.GetComponent<GuildTabLineHandler>();
			// The unboxing cast needs "id" to be stored as a boxed int.
			ist.guildId = (int) guildData["id"];
		    ist.guildName = guildData["name"].ToString();
			ist.flagName = guildData["flag"].ToString();
		}

		// пересоздать таблицу
		guildTable.repositionNow = true;
	}
	
	void OnGuildSearchClick (GameObject sender)
	{
		// Blank or whitespace-only searches are ignored; other input must pass the same rule as a
		// guild name.
		if (inputGuildFind.text.Trim () == string.Empty)
			return;

		if (!GuildCreateHandler.IsGuildNameValid(inputGuildFind.text))
		{
			Dlg.ShowDialogWindowNGUI(209);
			return;
		}

		Packet packet = new GetGuildByNamePacket(inputGuildFind.text);
		ServerHandler.QueuePacketWithCallback(packet, new System.EventHandler(OnCLGU_FIND));
	}

	void OnCLGU_FIND(object sender, System.EventArgs e)
	{
	}
	#endregion
	
	#region TAB WAR
	void ReloadGuildWarListTab()
	{
	}
	#endregion
}
