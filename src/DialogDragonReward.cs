using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup after a won dragon battle: what the player earned ("money", "money2") and, for the
/// first place, the dragon's item ("item").
/// </summary>
public class DialogDragonReward : MonoBehaviour
{
	[SerializeField] private UILabel m_Reward;
	[SerializeField] private UITexture m_Item;

	internal void Init(Dictionary<string, object> tbl)
	{
		int[] money = new int[2];
		if (tbl.ContainsKey("money"))
		{
			money[0] = (int)tbl["money"];
		}
		if (tbl.ContainsKey("money2"))
		{
			money[1] = (int)tbl["money2"];
		}
		m_Reward.text = PriceFormatter.FormatCost(money);
		bool first = tbl.ContainsKey("first_place_id") && (int)tbl["first_place_id"] == World.GetCharacter().m_UserID_int;
		if (first && tbl.ContainsKey("item"))
		{
			m_Item.TextureName = (string)tbl["item"];
		}
		else
		{
			m_Item.gameObject.SetActiveRecursively(false);
		}
	}

	private void OnCloseClick()
	{
		Destroy(gameObject);
	}
}
