/*
 * Plain data for one tutorial step, holding targets, arrows, hidden or raised elements, dialog and
 * screen IDs, and the names of functions and events.
 */
using System;
using UnityEngine;

internal class TutorialStep
	{
		public string Description = string.Empty;
		public Vector2[] m_PositionsPrcnt;
		public Rect m_WndPosPrcnt;
		public EBuildings m_building;
		public EArrowTutorialType m_ArrowToObject;
		public int m_LocaleID;
		public TutorialTrigger m_UserAction;
		/// <summary>
		/// -1 is the default here and for m_DlgID; string fields start empty rather than null, and
		/// the image defaults to ib_elder.
		/// </summary>
		public int m_Targetlocation = -1;
		public bool m_RevertImage;
		public string m_TextureName = "ib_elder";
		public string m_GUIArrowTarget = string.Empty;
		public string m_GUIArrowTarget_1 = string.Empty;
		public HideElement[] m_HidenElementNames;
		public BringFrontElement[] m_BringToFrontElementNames;
		public string GUITargetElementName = string.Empty;
		public MovedItem m_MovedItem;
		public bool WaitScreen;
		/// <summary>
		/// Starts true, while every other flag starts false.
		/// </summary>
		public bool SentProgress = true;
		public int m_DlgID = -1;
		public bool m_CloseTutor;
		public string m_ClosePrefName = string.Empty;
		public string WaitEvent = string.Empty;
		public string CallFuncInit = string.Empty;
		public string CallFuncClose = string.Empty;
		private EventHandler closeHandler;
		private TBaseAction action;
		public EScreenID m_ScreenID;
	}
