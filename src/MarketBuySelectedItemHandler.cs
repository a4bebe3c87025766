/*
 * Shows an item's default name, description and texture; SetItem ignores a null item or a
 * destroyed component.
 */
using UnityEngine;

public class MarketBuySelectedItemHandler : MonoBehaviour
{
	[SerializeField] private UILabel m_NameItem = null;
	[SerializeField] private UITexture m_img = null;
	
	void SetItem(Item it)
	{
		if(this == null) {return;}
		if(it == null) {return;}

		Item.ItemTooltip names = it.BuildDescriptionDefault(false,false,false);
		m_NameItem.text = names.name + "\n" + names.description;
		m_img.TextureName = it.TextureName;
	}
}
