/*
 * Forwards a buy request to the slot at its buyIndex, ignoring out-of-range indices and destroyed
 * handlers.
 */
using UnityEngine;

public class DragonSlotHandler : MonoBehaviour
{
    [SerializeField] private SlotScaleHandler[] m_Slots;

	private void StartSlotTween(BuyRequest action)
	{
		if (this == null)
			return;
		if (action.buyIndex > -1 && action.buyIndex < m_Slots.Length)
			m_Slots[action.buyIndex].DoScale(action);
	}
}
