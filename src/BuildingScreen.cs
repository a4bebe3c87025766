/*
 * Runs one building's screen. The constructor hides and offsets the mansion view, blocks its
 * colliders, puts the HUD in back mode and opens the upgrade window. OnBuildingLoaded is called
 * once directly and is also handed to CharacterUpdateAction.FirstLoaded. OnBack marks the screen
 * as closing and calls the caller's handler, and Delete undoes the constructor's hooks and
 * destroys the windows. Static helpers check upgrade affordability from table values and show the
 * upgrade or building dialogs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal partial class BuildingScreen
{
	private UITexture backgroundTexture;

	private EventHandler backHandler;

	private EScreenID screenId;

	private EBuildings building;

	private ConditionCheck removedEvent;

	private GameObject mainScreen;

	private UpdateWndHandler upWindow;

	private GameObject overlayObject;

	private int locationFrom;

	private bool closing;

	internal BuildingScreen(EScreenID ScreenID, EventHandler eh, int location_from, ConditionCheck removed_event)
	{
		locationFrom = -1;
		removedEvent = removed_event;
		locationFrom = location_from;
		// These four screens switch the world transition off; treasury, though listed by
		// IsShowBackGroundTxt, does not.
		switch (ScreenID)
		{
		case EScreenID.golden_mine:
		case EScreenID.shrooms_treasury:
		case EScreenID.tower:
		case EScreenID.gold_treasury:
			World.ToggleTransition(false);
			break;
		}
		building = World.GetBuildingForScreen(ScreenID);
		mainScreen = GameObject.Find(ScreenOptions.Mansion());
		// The mansion view may be absent, so every use of mainScreen is guarded.
		if (mainScreen != null)
		{
			mainScreen.BroadcastMessage("ForceHide", SendMessageOptions.DontRequireReceiver);
			mainScreen.BroadcastMessage("SetOffset", new PanelPosition
			{
				m_building = building,
				use_offset = true
			});
			// Colliders stay disabled until Delete or CloseDlg sends false.
			mainScreen.BroadcastMessage("DisableCollider", true, SendMessageOptions.DontRequireReceiver);
		}
		backHandler = eh;
		// OnBack is subscribed only when a HUD exists.
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHudState(HudMode.back);
			World.GetHudHandler().BackPressed += OnBack;
		}
		// Assigned, not added, so a later screen replaces this callback; Delete resets it to null.
		CharacterUpdateAction.FirstLoaded = OnBuildingLoaded;
		screenId = ScreenID;
		upWindow = World.CreateDialog("GUIInterface/GUIUpWnd", ScreenOptions.UpWnd(), true).GetComponent<UpdateWndHandler>();
		upWindow.Building = building;
		// Both texts start blank, and the next call fills them in.
		upWindow.BuildingName = string.Empty;
		upWindow.LevelText = string.Empty;
		upWindow.Owner = this;
		OnBuildingLoaded(this, null);
	}

	internal int GetHelpID()
	{
		// The help id is the building's screen id cast to int.
		return (int)World.GetScreenForBuildingType(building);
	}

	/// <summary>
	/// Unhooks in reverse of the constructor, then hands the mansion back to the location given at
	/// construction.
	/// </summary>
	internal void Delete()
	{
		CharacterUpdateAction.FirstLoaded = null;
		World.GetHudHandler().BackPressed -= OnBack;
		World.GetHudHandler().SetHelpButtonVisible(false);
		World.GetHudHandler().SetHudState(HudMode.avatar);
		if (mainScreen != null)
		{
			mainScreen.BroadcastMessage("DisableCollider", false, SendMessageOptions.DontRequireReceiver);
			mainScreen.SendMessage("ResetCurrscreen", locationFrom, SendMessageOptions.DontRequireReceiver);
			mainScreen.SendMessage("ReinitArrows", SendMessageOptions.DontRequireReceiver);
		}
		mainScreen = null;
		if (backgroundTexture != null)
		{
			UnityEngine.Object.Destroy(backgroundTexture.gameObject);
		}
		backgroundTexture = null;
		if (upWindow != null)
		{
			UnityEngine.Object.Destroy(upWindow.gameObject);
		}
		upWindow = null;
	}

	internal void CloseDlg()
	{
		if (mainScreen != null)
		{
			mainScreen.BroadcastMessage("ForceHide");
			mainScreen.BroadcastMessage("DisableCollider", false);
		}
		// After hiding the mansion, closing follows the same path as the HUD back button.
		OnBack(null, null);
	}

	/// <summary>
	/// True from the moment the screen starts closing.
	/// </summary>
	internal bool IsCloseStart()
	{
		return closing;
	}

	/// <summary>
	/// The upgrade window shows the building's name and level, again each time the levels load.
	/// </summary>
	private void OnBuildingLoaded(object sender, EventArgs e)
	{
		upWindow.BuildingName = World.GetBuildingName(building);
		upWindow.LevelText = World.Instance.Character.GetBuildingLevel(building).ToString();
	}

	/// <summary>
	/// The upgrade animation plays in front of the interface.
	/// </summary>
	private static void OnUpgradeAnimationLoaded(UnityEngine.Object assigned, WrapAssignDelegate wd)
	{
		if (assigned == null)
		{
			return;
		}
		GameObject animation = (GameObject)assigned;
		// Parenting first makes the scale and position below relative to the UI anchor.
		animation.transform.parent = World.Instance.m_UIAnchor.transform;
		animation.transform.localScale = Vector3.one;
		animation.transform.localPosition = new Vector3(0f, 0f, -100f);
	}

	private void OnBack(object sender, EventArgs e)
	{
		// Set first, so IsCloseStart is true even when no HUD exists and backHandler is skipped.
		closing = true;
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHudState(HudMode.avatar);
			// Unsubscribing keeps later back presses from reaching this screen.
			World.GetHudHandler().BackPressed -= OnBack;
			if (backHandler != null)
			{
				backHandler(null, null);
			}
		}
	}

	internal static bool TryCheckUpgradeCost(out TwoSlotState rez, int level, EBuildings m_Building)
	{
		// A level of -1 means the character's current level of the building.
		if (level == -1)
		{
			level = World.Instance.Character.GetBuildingLevel(m_Building);
		}
		// At max level the result is false with an enabled empty state rather than null.
		if (level == BuildingTables.GetMaxLevel(m_Building))
		{
			rez = new TwoSlotState();
			rez.IsEnabled = true;
			return false;
		}
		// Gold cost is read from key count-3 and shroom cost from key count-2, so with keys 0 to 5
		// they come from keys 3 and 4; an empty or "-" entry counts as 0.
		Dictionary<int, string> tableValues = TableManager.GetTableValues(m_Building, level);
		int count = tableValues.Keys.Count;
		int goldCost = 0;
		if (tableValues[count - 3] != string.Empty && tableValues[count - 3] != "-")
		{
			goldCost = int.Parse(tableValues[count - 3]);
		}
		int shroomCost = 0;
		if (tableValues[count - 2] != string.Empty && tableValues[count - 2] != "-")
		{
			shroomCost = int.Parse(tableValues[count - 2]);
		}
		bool result = false;
		// The shroom cost is compared against GetExperience().
		if (World.Instance.Character.GetGold() < goldCost || World.Instance.Character.GetExperience() < shroomCost)
		{
			rez = new TwoSlotState();
			// Slots hold shortfalls: with 100 gold against cost 150 and 30 against shroom cost 20
			// they are 50 and -10.
			rez.Slots[0] = goldCost - World.Instance.Character.GetGold();
			rez.Slots[1] = shroomCost - World.Instance.Character.GetExperience();
		}
		else
		{
			// When affordable, rez is null and the result is true.
			rez = null;
			result = true;
		}
		return result;
	}

	internal static void ShowUpgradeDialog(int lvl, EBuildings m_Building)
	{
		WrapWndParams wndParams = Dlg.GetWndParams(55, null);
		// Defaults fill building and m_lvl only when the error table did not set them.
		wndParams.Values = ScreenBase.GetUpgradeErrorParamsTable(Ecurrency.gold, m_Building, null);
		if (wndParams.Values == null)
		{
			wndParams.Values = new Dictionary<string, object>();
		}
		if (!wndParams.Values.ContainsKey("building"))
		{
			wndParams.Values.Add("building", "[feb7b5]" + World.GetBuildingName(m_Building) + "[-]");
		}
		if (!wndParams.Values.ContainsKey("m_lvl"))
		{
			wndParams.Values.Add("m_lvl", lvl.ToString());
		}
		Dlg.ShowDialogWindowNGUI(wndParams);
		WrapAssignDelegate assignDelegate = new WrapAssignDelegate(OnUpgradeAnimationLoaded, null);
		// The animation is attached by OnUpgradeAnimationLoaded once loaded.
		ResourceHandler.Load("guiupgradeanimation", assignDelegate);
	}

	internal bool IsShowBackGroundTxt()
	{
		return screenId == EScreenID.golden_mine || screenId == EScreenID.treasury || screenId == EScreenID.tower || screenId == EScreenID.shrooms_treasury || screenId == EScreenID.gold_treasury;
	}

	private bool OnBackClick(object sender, EButton bt)
	{
		// Returns true for any button.
		return true;
	}

	internal static void ShowBuildingDialog(EBuildings bld, ButtonResultHandler dlg)
	{
		// Unlike the upgrade dialog, the name here has no colour markup and the result goes to
		// dlg.
		WrapWndParams wndParams = Dlg.GetWndParams(54, dlg);
		wndParams.Values = new Dictionary<string, object>();
		wndParams.Values.Add("building", World.GetBuildingName(bld));
		Dlg.ShowDialogWindowNGUI(wndParams);
	}
}
