/*
 * Forwards a chosen slot's item to the description panel by sending it SetItem.
 */
using UnityEngine;

public class MarketBlockedItemSelect : MonoBehaviour
{
	[SerializeField] private MarketBuySelectedItemHandler m_ItemDescription = null;

	private void SelectItem(ItemHandler it)
	{
		m_ItemDescription.SendMessage("SetItem", it.item);
	}
}
