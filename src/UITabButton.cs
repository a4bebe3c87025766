using UnityEngine;

/// <summary>
/// One tab of a row of tabs under the same parent. Selecting it deselects the others; a click (or
/// SetSelected) also sends functionName(Index) to eventReceiver (its own object when not set).
/// </summary>
public class UITabButton : MonoBehaviour
{
	public int Index = 0;
	public GameObject eventReceiver;
	public string functionName = "OnTabClick";
	public bool isEnable = true;

	[SerializeField] private bool m_Selected = false;

	public bool isSelected
	{
		get
		{
			return m_Selected;
		}
		set
		{
			if (value && transform.parent != null)
			{
				foreach (UITabButton tab in transform.parent.GetComponentsInChildren<UITabButton>(true))
				{
					if (tab.transform.parent == transform.parent)
						tab.m_Selected = false;
				}
			}
			m_Selected = value;
		}
	}

	public void SetSelected()
	{
		isSelected = true;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		receiver.SendMessage(functionName, Index, SendMessageOptions.DontRequireReceiver);
	}

	void OnClick()
	{
		if (enabled && isEnable)
			SetSelected();
	}

	// A press selects the tab too (InventoryHandler.TabButtonOn switches tabs this way).
	void OnPress(bool pressed)
	{
		if (pressed)
			OnClick();
	}
}
