using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its active child buttons out in one row centred on the group, cellWidth apart, so hidden
/// buttons leave no gaps.
/// </summary>
public class UIButtonsGroup : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (!repositionNow)
			return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> buttons = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.active)
				buttons.Add(child);
		}

		float left = -cellWidth * (buttons.Count - 1) * 0.5f;
		for (int i = 0; i < buttons.Count; i++)
		{
			Vector3 pos = buttons[i].localPosition;
			buttons[i].localPosition = new Vector3(left + cellWidth * i, pos.y, pos.z);
		}
	}
}
