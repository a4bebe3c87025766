/*
 * SceneObject finds a named child Transform under a parent and caches its localized full and short
 * names. SceneHandler drives a draggable scene panel and keeps one BuildingScreen in a static
 * field shared by all instances. Opening that screen registers a can-leave-screen listener and
 * hides the arrow widgets. Back, Close or the listener deleting the window shows the arrows again.
 */
#region

using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

#endregion

[ExecuteInEditMode]
[Serializable]
internal class SceneObject
{
	public int loc_NameID = -1;
	public int loc_ShortNameID = -1;
	public bool m_ShowBtnArrow = true;
	public string m_TransformName = string.Empty;
	public EBuildings m_Bulding;
	private Transform m_transform;
	private string m_LocalizedName = string.Empty;
	private string m_LocalizedShortName = string.Empty;
	private int m_LocalizedShortNameID = -1;
	private Transform m_Parent;

	/// <summary>
	/// Returns null until Init has set a parent. Once the cached Transform is destroyed, the next
	/// read searches for it again by name.
	/// </summary>
	internal Transform ObjTransform
	{
		get
		{
			if (m_transform == null)
			{
				if (m_Parent == null)
				{
					return null;
				}
				m_transform = m_Parent.Find(m_TransformName);
			}
			return m_transform;
		}
	}

	public string LocalizedName
	{
		get
		{
			return m_LocalizedName;
		}
	}

	public string LocalizedShortName
	{
		get
		{
			return m_LocalizedShortName;
		}
	}

	public int LocalizedShortNameID
	{
		get
		{
			return m_LocalizedShortNameID;
		}
	}

	internal void Init(Transform parent)
	{
		m_Parent = parent;
		m_transform = m_Parent.Find(m_TransformName);

		m_LocalizedName = Locale.GetText(loc_NameID);
		// A short-name id of 0 reuses the full name and its id. Any other value, including the
		// default -1, is looked up on its own.
		if (loc_ShortNameID == 0)
		{
			m_LocalizedShortName = m_LocalizedName;
			m_LocalizedShortNameID = loc_NameID;
		}
		else
		{
			m_LocalizedShortName = Locale.GetText(loc_ShortNameID);
			m_LocalizedShortNameID = loc_ShortNameID;
		}
	}
}


public class SceneHandler : BaseScreenHandler
{
	private static BuildingScreen m_RaID = null;
	public UIDraggablePanel ScenePanel;

	public bool isVillage = true;

	private static EScreenID WHID;

	internal PointData panelHandler;

	[SerializeField]
	private Transform m_ArrowsHandler;

	[SerializeField]
	private bool UseHoliday = true;


	/// <summary>
	/// When UseHoliday is false, the base class's Start setup is skipped entirely.
	/// </summary>
	protected override void Start()
	{
		if (UseHoliday)
		{
			base.Start();
		}
	}

	internal int GetHelpID()
	{
		return (int)WHID;
	}

	private void SetOffset(PanelPosition wpd)
	{
		if (wpd != null)
		{
			// With use_offset set, the panel drags to the building position. Otherwise it jumps to
			// the stored location screen.
			if (wpd.use_offset)
			{
				if (ScenePanel != null)
				{
					ScenePanel.SetDragPos(wpd.m_building, false);
				}
			}
			else
			{
				ScenePanel.SetCurrentScreen(wpd.location);
			}
		}
	}

	private void ResetCurrscreen(int id)
	{
		if (ScenePanel != null)
		{
			ScenePanel.CurrentScreen = id;
		}
	}

	/// <summary>
	/// Any global key brings the arrows back without closing the open window.
	/// </summary>
	private void OnGlobalKeyClick(KeyCode key)
	{
		ActivateArrows();
	}

	private void SetCurrentScreenMomentum(int id)
	{
		if (ScenePanel != null)
		{
			ScenePanel.SetCurrentScreenMomentum(id);
		}
	}

	/// <summary>
	/// If the window has begun closing, this returns at once and stays registered. Otherwise it
	/// deletes the window, shows the arrows and unregisters itself. It returns false on every path.
	/// </summary>
	private bool CheckRAWindow()
	{
		if (m_RaID != null)
		{
			if (m_RaID.IsCloseStart())
			{
				return false;
			}
			m_RaID.Delete();
			m_RaID = null;
			ActivateArrows();
		}
		World.RemoveCanLeaveScreenListener(CheckRAWindow);
		return false;
	}

	private void ShowUpdateWnd(ScreenButtonData wba)
	{
		// WHID is static, so GetHelpID reports the screen opened most recently by any instance.
		WHID = wba.screenId;
		World.AddCanLeaveScreenListener(CheckRAWindow);
		m_RaID = new BuildingScreen(WHID, OnBack, wba.buttonIndex, CheckRAWindow);
		// The arrows are hidden while the window is open; OnBack and Close show them again.
		if (m_ArrowsHandler != null)
		{
			m_ArrowsHandler.gameObject.SetActiveRecursively(false);
		}
	}

	private void OnBack(object sender, EventArgs e)
	{
		if (m_RaID != null)
		{
			m_RaID.Delete();
			m_RaID = null;
		}
		ActivateArrows();
	}

	private void Close()
	{
		if (m_RaID != null)
		{
			m_RaID.Delete();
			m_RaID = null;
		}
		ActivateArrows();
	}

	private void ActivateArrows()
	{
		if (m_ArrowsHandler != null)
		{
			m_ArrowsHandler.gameObject.SetActiveRecursively(true);
		}
	}
}
