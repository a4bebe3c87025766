// Part of the replacement for the NGUI widget library: grids, tables and draggable panels (children laid out in order, no drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its active children out in a row, cellWidth apart, sorted by name.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> list = UITable.Children(transform, true);
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < list.Count; i++)
			list[i].localPosition = new Vector3(cellWidth * i, 0f, list[i].localPosition.z);
	}
}

/// <summary>
/// Lays its children out in rows of `columns` (0 = one row), each cell as large as the widgets in
/// it plus padding, rows going down (or up).
/// </summary>
public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	public int columns;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	internal static List<Transform> Children(Transform parent, bool activeOnly)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (!activeOnly || t.gameObject.active) list.Add(t);
		}
		return list;
	}

	static Vector2 Size(Transform t)
	{
		Vector2 size = Vector2.zero;
		foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
		{
			Vector3 s = w.transform.localScale;
			size.x = Mathf.Max(size.x, s.x * w.relativeSize.x);
			size.y = Mathf.Max(size.y, s.y * w.relativeSize.y);
		}
		return size;
	}

	public virtual void Reposition()
	{
		List<Transform> list = Children(transform, hideInactive);
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		float x = 0f;
		float y = 0f;
		float rowHeight = 0f;
		int col = 0;
		foreach (Transform t in list)
		{
			Vector2 size = Size(t);
			float py = y + padding.y;
			t.localPosition = new Vector3(x + padding.x, direction == Direction.Down ? -py : py, t.localPosition.z);
			x += size.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, size.y + padding.y * 2f);
			if (columns > 0 && ++col >= columns)
			{
				col = 0;
				x = 0f;
				y += rowHeight;
				rowHeight = 0f;
			}
		}
	}
}

/// <summary>
/// A panel paged into screens numbered from maxStep down to minStep (pages are not laid out: a drag's
/// release changes the screen), or a list that a drag scrolls with its verticalScrollBar. The current
/// screen is shared (mCurrentScreen); LocationChanged(screen) follows every change on the next frame,
/// when the panel has moved there. eventReceiver gets functionName("start") when a drag starts and
/// functionName("end") when a drag or move ends.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public static int mCurrentScreen;
	public static Action<int> LocationChanged;
	public GameObject eventReceiver;
	public string functionName;
	public bool forceStart;
	public int minStep;
	public int maxStep;
	public UIScrollBar verticalScrollBar;
	bool mSkipDrag;
	bool mDragging;
	bool mMoving;
	float mDragged;

	public int CurrentScreen
	{
		get { return mCurrentScreen; }
		set
		{
			mCurrentScreen = value;
			mMoving = true;
		}
	}

	void Update()
	{
		if (!mMoving) return;
		mMoving = false;
		if (LocationChanged != null) LocationChanged(mCurrentScreen);
	}

	void Start()
	{
		if (!forceStart) return;
		forceStart = false;
		SetCurrentScreen(mCurrentScreen);
	}

	void SendState(string state)
	{
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}

	public void SetCurrentScreen(int screen)
	{
		CurrentScreen = Mathf.Clamp(screen, minStep, maxStep);
		SendState("end");
	}

	public void SetCurrentScreenMomentum(int screen) { SetCurrentScreen(screen); }

	/// <summary>Centres the panel on the building's object (named after it).</summary>
	public void SetDragPos(EBuildings building, bool momentum)
	{
		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			if (t.name != building.ToString()) continue;
			Vector3 pos = transform.localPosition;
			transform.localPosition = new Vector3(-t.localPosition.x, pos.y, pos.z);
			SendState("end");
			return;
		}
	}

	/// <summary>The current touch no longer drags the panel (an item is being dragged instead).</summary>
	public void SkipDrag() { mSkipDrag = true; }

	internal void Press(bool pressed)
	{
		if (pressed)
		{
			mSkipDrag = false;
			return;
		}
		if (!mDragging) return;
		mDragging = false;
		// A page's drag settles on the next page its way: a drag to the left shows the page on the right.
		if (minStep < maxStep && mDragged != 0f)
			SetCurrentScreen(CurrentScreen + (mDragged < 0f ? 1 : -1));
		else
			SendState("end");
	}

	internal void Drag(Vector2 delta)
	{
		if (mSkipDrag) return;
		if (!mDragging)
		{
			mDragging = true;
			mDragged = 0f;
			SendState("start");
		}
		mDragged += delta.x;
		Scroll(delta.y);
	}

	/// <summary>
	/// Moves a list's content up by that much, within the height its widgets reach below the view
	/// (the panel's clipRange; the view moves against the panel), and sets its scroll bar to how far it went.
	/// </summary>
	public void Scroll(float delta)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (verticalScrollBar == null || panel == null) return;
		Vector4 clip = panel.clipRange;
		float range = 0f;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			range = Mathf.Max(range, w.transform.localScale.y * w.relativeSize.y - transform.InverseTransformPoint(w.transform.position).y - clip.w);
		float scrolled = Mathf.Clamp(-clip.y + delta, 0f, range);
		transform.localPosition += new Vector3(0f, scrolled + clip.y, 0f);
		panel.clipRange = new Vector4(clip.x, -scrolled, clip.z, clip.w);
		verticalScrollBar.scrollValue = range > 0f ? scrolled / range : 0f;
	}
}

/// <summary>Passes touches on its object to the draggable panel above it.</summary>
public class UIDragPanelContents : MonoBehaviour
{
	/// <summary>Set by code, or found above it at start (not kept by copies).</summary>
	public UIDraggablePanel draggablePanel { get; set; }
	public bool sendDragToPanel = true;

	void Start()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (enabled && sendDragToPanel && draggablePanel != null) draggablePanel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && sendDragToPanel && draggablePanel != null) draggablePanel.Drag(delta);
	}
}

/// <summary>Moves its target with the drag.</summary>
public class UIDragObject : MonoBehaviour
{
	public Transform target;

	void OnDrag(Vector2 delta)
	{
		if (enabled && target != null) target.localPosition += new Vector3(delta.x, delta.y, 0f);
	}
}
