using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The building upgrade window of a BuildingScreen: the building's name, level, the price of the
/// next level and what it gives, from the server's tables. Upgrade buys the next level; closing it
/// closes the building screen.
/// </summary>
public class UpdateWndHandler : MonoBehaviour
{
	public UILabel m_Name;

	public UILabel m_Level;

	public UILabel m_Cost;

	public UILabel m_Effect;

	public GameObject m_UpgradeButton;

	internal object Building;

	internal string BuildingName = string.Empty;

	internal string LevelText = string.Empty;

	internal BuildingScreen Owner;

	/// <summary>
	/// The labels follow the building's level as the levels load.
	/// </summary>
	private void Update()
	{
		EBuildings bld = (EBuildings)Building;
		int level = World.Instance.Character.GetBuildingLevel(bld);
		m_Name.text = BuildingName;
		m_Level.text = LevelText;
		bool canUpgrade = World.Instance.Character.CanUpgradeBuilding(bld);
		Dictionary<int, string> row = canUpgrade ? TableManager.GetTableValues(bld, level) : null;
		Dictionary<int, string> next = canUpgrade ? TableManager.GetTableValues(bld, level + 1) : null;
		m_Cost.text = row != null ? row[row.Count - 1] : "-";
		m_Effect.text = next != null ? string.Join(" ", new List<string>(next.Values).GetRange(1, next.Count - 4).ToArray()) : string.Empty;
		m_UpgradeButton.SetActiveRecursively(canUpgrade);
	}

	/// <summary>
	/// Buys the next level when the money suffices; else the dialog telling what is missing.
	/// </summary>
	private void OnUpgradeClick()
	{
		EBuildings bld = (EBuildings)Building;
		TwoSlotState missing;
		if (BuildingScreen.TryCheckUpgradeCost(out missing, -1, bld))
		{
			ServerHandler.QueuePacketWithCallback(new BuyBuildingPacket(bld.ToString()), OnBuildingBought);
		}
		else if (missing != null && !missing.IsEnabled)
		{
			BuildingScreen.ShowBuildingDialog(bld, null);
		}
	}

	private void OnBuildingBought(object sender, EventArgs e)
	{
		if (this == null || sender is ServerErrorResponse)
		{
			return;
		}
		EBuildings bld = (EBuildings)Building;
		LevelText = World.Instance.Character.GetBuildingLevel(bld).ToString();
		BuildingScreen.ShowUpgradeDialog(World.Instance.Character.GetBuildingLevel(bld), bld);
	}

	private void OnCloseClick()
	{
		Owner.CloseDlg();
	}

	private void OnGlobalEscapeClick()
	{
		OnCloseClick();
	}
}
