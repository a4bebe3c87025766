/*
 * An equipment slot on the profile panel that loads an item's texture, scales it to fit its
 * background and, on press, shows a shared info balloon. The press path runs OnPress, then
 * ShowItemInfo, then a 2.5 second TweenValueInt. When that tween finishes it calls OnFinishTime,
 * which fades the balloon's children, and OnColorEnd then hides the balloon.
 */
using System;
using UnityEngine;

public class UserProfileItem : MonoBehaviour
{
	public Transform item;

	public UITexture itemTexture;

	private string textureName;

	public EItemType itemType;

	public UISlicedSprite bgsprite;

	[HideInInspector]
	internal Transform itemInfoBaloon;

	private bool isPressing;

	private Item currentItem;

	internal void SetItem(Item m_item)
	{
		this.currentItem = m_item;
		// Subscribing before TextureName is set means a load started by that assignment is still
		// caught.
		this.itemTexture.m_EventTextureLoad += new EventHandler(this.SetItem);
		this.itemTexture.TextureName = m_item.TextureName;
	}

	private void SetItem(object sender, EventArgs e)
	{
		// Unsubscribing first means each SetItem call fits the texture only once.
		this.itemTexture.m_EventTextureLoad -= new EventHandler(this.SetItem);
		Vector2 vector = default(Vector2);
		vector.x = (float)((UITexture)sender).material.mainTexture.width;
		vector.y = (float)((UITexture)sender).material.mainTexture.height;
		Vector3 vector2 = this.bgsprite.transform.localScale;
		// The target box is 80% of the background's scale. An axis gets a shrink ratio only if the
		// texture is larger on it, and the smaller ratio is used for both axes to keep the aspect.
		// For example, a 100×100 background gives an 80×80 box; a 160×100 texture then gives
		// ratios 0.5 and 0.8, so the scale is 0.5.
		vector2 *= 0.8f;
		Vector2 one = Vector2.one;
		if (vector.x > vector2.x)
		{
			one.x = vector2.x / vector.x;
		}
		if (vector.y > vector2.y)
		{
			one.y = vector2.y / vector.y;
		}
		this.item.localScale = new Vector3((one.y >= one.x) ? one.x : one.y, (one.y >= one.x) ? one.x : one.y, 1f);
	}

	private void OnPress(bool isPressed)
	{
		if (this.itemInfoBaloon == null)
		{
			return;
		}
		if (isPressed)
		{
			this.isPressing = true;
			this.itemInfoBaloon.gameObject.SetActiveRecursively(true);
			this.SetAlpha(false);
			this.ShowItemInfo();
			Vector3 localPosition = this.itemInfoBaloon.transform.localPosition;
			localPosition.x = base.transform.localPosition.x;
			// The balloon lines up with this slot horizontally and sits at a fixed height of 112.
			localPosition.y = 112f;
			this.itemInfoBaloon.transform.localPosition = localPosition;
			if (World.UseDebugLog)
			{
				Debug.LogWarning("OnPress ");
			}
			// The tween runs for 2.5 seconds from 0 to 10, and when it finishes it calls
			// OnFinishTime on this object.
			TweenValueInt tweenValueInt = TweenValueInt.Begin(this.itemInfoBaloon.gameObject, 2.5f, 0, 10);
			tweenValueInt.eventReceiver = base.gameObject;
			tweenValueInt.target = base.transform;
			tweenValueInt.functionNameFinish = "OnFinishTime";
		}
	}

	private void OnFinishTime()
	{
		if (this.itemInfoBaloon == null)
		{
			return;
		}
		this.SetAlpha(true);
	}

	private void SetAlpha(bool _hide)
	{
		for (int i = 0; i < this.itemInfoBaloon.transform.childCount; i++)
		{
			TweenColor tweenColor = TweenColor.Begin(this.itemInfoBaloon.transform.GetChild(i).gameObject, 0.3f, new Color(1f, 1f, 1f, (float)((!_hide) ? 1 : 0)));
			// Only the fade-out gets a receiver. So OnColorEnd hides the balloon after fading out,
			// once per child, and never after fading in.
			tweenColor.eventReceiver = ((!_hide) ? null : base.gameObject);
			tweenColor.callWhenFinished = "OnColorEnd";
		}
	}

	private void OnColorEnd()
	{
		this.itemInfoBaloon.gameObject.SetActiveRecursively(false);
	}

	private void ShowItemInfo()
	{
		Item.ItemTooltip forInfoPanel = this.currentItem.BuildDescriptionDefault(false, true, false);
		this.itemInfoBaloon.GetComponent<InfoBaloonHandler>().ShowItemDescription(forInfoPanel);
	}
}
