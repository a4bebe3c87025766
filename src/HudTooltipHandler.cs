/*
 * When a tooltip is enabled, it broadcasts to the UI root so that every other tooltip deactivates
 * itself and only one stays open.
 */
using UnityEngine;

public class HudTooltipHandler : MonoBehaviour
{
	private void OnEnable()
	{
		if (World.UiRoot != null)
		{
			World.UiRoot.BroadcastMessage("HideHudTooltip", this);
		}
	}

	private void HideHudTooltip(object obj)
	{
		if (obj is HudTooltipHandler)
		{
			if ((HudTooltipHandler)obj != this)
			{
				base.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			base.gameObject.SetActiveRecursively(false);
		}
	}
}
