using UnityEngine;

/// <summary>
/// The forge board's extra slot. It stays locked until it is bought, once per game; its cell then
/// holds an element put aside.
/// </summary>
public class ForgeExtraSlotHandler : MonoBehaviour
{
	public GameForgeElementHandler element;
	public Transform lockSprite;

	internal bool isOpen;

	internal void OpenSlot()
	{
		isOpen = true;
		lockSprite.gameObject.SetActiveRecursively(false);
	}
}
