using UnityEngine;

/// <summary>
/// One equipped item in the forger's list: its picture, name and upgrade cost in mushroom coins.
/// </summary>
public class ForgerItemHandler : MonoBehaviour
{
	public UITexture icon;
	public UILabel labelName;
	public UILabel labelCost;

	internal void InitItem(Item item)
	{
		icon.TextureName = item.Key;
		labelName.text = item.TitleText;
		labelCost.text = item.Cost[1].ToString();
	}
}
