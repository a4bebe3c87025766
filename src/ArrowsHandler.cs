/*
 * Drives two groups of four on-screen arrow buttons that jump from the current panel to other
 * screens. Start indexes each button by instance ID into per-side tables.
 * SetButtonArraysRespectively rewrites each button's target screen, label and indexes from the
 * scene's village flag and current panel, then tweens the groups up or down. OnArrowClick reads
 * those tables back. Four target screens go through GoToScreen, which messages m_SceneHandler,
 * hides this object and waits for a location change before RestartScreen sends a follow-up
 * message; every other screen goes straight to World.AssignScreen.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowsHandler : MonoBehaviour
{
    public Transform LeftArrows;
    public Transform RightArrows;
    /// <summary>
    /// Target of the ResetCurrscreen and ShowUpdateWnd messages; when it is null, GoToScreen
    /// returns without doing anything.
    /// </summary>
    public Transform m_SceneHandler;

    /// <summary>
    /// Keyed by the button GameObject's instance ID, so the click handler can find the data from
    /// the clicked object alone; the values are objects that SetButtonArraysRespectively mutates in
    /// place through the indexer.
    /// </summary>
    private Dictionary<int, ScreenButtonData> m_LeftBinds = new Dictionary<int,ScreenButtonData>();
    private Dictionary<int, ScreenButtonData> m_RightBinds = new Dictionary<int,ScreenButtonData>();
    /// <summary>
    /// Maps slot order to instance ID: entry i is Button(i+1), which lets the layout code address
    /// buttons by position.
    /// </summary>
    private int[] m_LeftButtons = new int[4];
    private int[] m_RightButtons = new int[4];
	
	public SceneHandler scene;
	/// <summary>
	/// Y position the shown groups tween to; each matched panel case overwrites it, and the initial
	/// value applies only until one does.
	/// </summary>
	private float localOriginalPosition = -250f;
	
	/// <summary>
	/// Button whose screen change is pending between GoToScreen and the next LocationChanged event.
	/// </summary>
	private ScreenButtonData m_lastArrow;
	
	/// <summary>
	/// Maps a target screen to the LocaleID shown on its button label; unlisted screens yield 0.
	/// </summary>
	private int GetLocaleID(EScreenID sc)
	{
		switch(sc)
		{
		case EScreenID.arena:			return 627;
		case EScreenID.cave:			return 702;
		case EScreenID.guard:			return 651;
		case EScreenID.guild:			return 652;
		case EScreenID.inf_board:	return 647;
		case EScreenID.mansion:		return 650;
		case EScreenID.market:		return 645;
		case EScreenID.merchant:		return 644;
		case EScreenID.shrooms:		return 700;
		case EScreenID.tavern:		return 648;
		case EScreenID.wall:			return 657;
		case EScreenID.village:		return 625;
		case EScreenID.road:			return 658;
		case EScreenID.tower:			return 659;
		case EScreenID.golden_mine:	return 660;
		case EScreenID.stable:		return 661;
		case EScreenID.landscape:		return 662;
		case EScreenID.treasury: return 1093;
		case EScreenID.fair: return 1847;
		}
		return 0;
	}
	
	/// <summary>
	/// Awake runs before Start, so both groups begin snapped to the hidden height before the first
	/// tween moves them.
	/// </summary>
	void Awake()
	{
		ForceHide();
	}

    // Use this for initialization
    void Start()
    {
        // If a ButtonN child is missing, Find returns null and .gameObject throws; Add throws on a
        // repeated ID. Setup therefore only finishes when each side has children Button1 to
        // Button4.
        for (int i = 0; i < 4; i++)
        {
            GameObject button = LeftArrows.Find("Button" + (i + 1).ToString()).gameObject;
            ScreenButtonData data = new ScreenButtonData();
            data.Label = button.GetComponentInChildren<UILabel>();
            m_LeftBinds.Add(button.GetInstanceID(), data);
            m_LeftButtons[i] = button.GetInstanceID();
        }

        for (int i = 0; i < 4; i++)
        {
            GameObject button = RightArrows.Find("Button" + (i + 1).ToString()).gameObject;
            ScreenButtonData data = new ScreenButtonData();
            data.Label = button.GetComponentInChildren<UILabel>();
            m_RightBinds.Add(button.GetInstanceID(), data);
            m_RightButtons[i] = button.GetInstanceID();
        }
        // The first layout pass runs only after both tables are filled, because it looks buttons
        // up by these IDs.
        SetButtonArraysRespectively(false);
    }

    /// <summary>
    /// The right side is checked first; an ID can be in only one table because each comes from a
    /// distinct GameObject.
    /// </summary>
    void OnArrowClick(GameObject go)
    {
        int key = go.GetInstanceID();
        if (m_RightBinds.ContainsKey(key))
        {
			// Wall, landscape, stable and road go through the scene handler; any other screen is
			// handed to World with the button's buttonIndex as point data.
			if(CheckVillageScreen(m_RightBinds[key].screenId))
			{
				GoToScreen(m_RightBinds[key]);
			}
			else
			{
	            ScreenState msg = new ScreenState();
	            // buttonIndex holds the panel number the button was configured on, e.g. 1 for the
	            // right buttons on village panel 1.
	            msg.state = new PointData(m_RightBinds[key].buttonIndex, Vector3.zero);
	            World.AssignScreen(m_RightBinds[key].screenId, msg, msg.state);
			}
        }
        else if (m_LeftBinds.ContainsKey(key))
        {
			if(CheckVillageScreen(m_LeftBinds[key].screenId))
			{
				GoToScreen(m_LeftBinds[key]);
			}
			else
			{
	            ScreenState msg = new ScreenState();
	            msg.state = new PointData(m_LeftBinds[key].buttonIndex, Vector3.zero);
	            World.AssignScreen(m_LeftBinds[key].screenId, msg, msg.state);
			}
        }
    }
	
	bool CheckVillageScreen(EScreenID ScreenID)
	{
		return ScreenID == EScreenID.wall 
			|| ScreenID ==  EScreenID.landscape 
			|| ScreenID == EScreenID.stable
			|| ScreenID == EScreenID.road;
	}
	
	void GoToScreen(ScreenButtonData wba)
	{
	    if (m_SceneHandler == null)
	    {
	        return;
	    }

	    if (m_SceneHandler != null) 
	    {
	        // Remembered so RestartScreen can send it once the location changes. slotIndex is -1
	        // for all four screens that reach here, as set in the non-village panel 0 case.
	        m_lastArrow = wba;
			m_SceneHandler.SendMessage("ResetCurrscreen", wba.slotIndex, SendMessageOptions.DontRequireReceiver);
	        UIDraggablePanel.LocationChanged += RestartScreen;
	    }
		// The static LocationChanged subscription still reaches RestartScreen while this object is
		// inactive.
		gameObject.SetActiveRecursively(false);
	}
	
    void RestartScreen(int loc)
    {
        // Unsubscribing first makes this a one-shot handler per GoToScreen call; the loc argument
        // is not used.
        UIDraggablePanel.LocationChanged -= RestartScreen;
		// Null when the event fires with no pending arrow, in which case no message is sent.
		if (m_lastArrow != null)	
		{
			m_SceneHandler.SendMessage("ShowUpdateWnd", m_lastArrow);
		}
        m_lastArrow = null;
    }

    /// <summary>
    /// Any state other than "start" or "end" is ignored. "start" slides both groups down, and "end"
    /// recomputes the layout for the panel now shown.
    /// </summary>
    void OnDragPanel(string state)
    {
        if (state == "start")
            SetButtonArraysRespectively(true);
        if (state == "end")
            SetButtonArraysRespectively(false);
    }
	
	/// <summary>
	/// Snaps both groups to y -450, the height the hide tween also uses, with no animation and
	/// keeping x and z.
	/// </summary>
	void ForceHide()
	{
		Vector3 tmp = LeftArrows.transform.localPosition;
		tmp.y = -450;
		LeftArrows.transform.localPosition = tmp;
        tmp = RightArrows.transform.localPosition;
        tmp.y = -450;
        RightArrows.transform.localPosition = tmp;
	}

    void OnPanelMove()
    {
        ReinitArrows();
    }

    /// <summary>
    /// Snap down, then tween back, so the arrows rise into place for the new panel instead of
    /// sliding from where they were.
    /// </summary>
    void ReinitArrows()
    {
        ForceHide();
        SetButtonArraysRespectively(false);
    }
	
	/// <summary>
	/// With hide true, both groups go to -450. With hide false, the method reads the village flag
	/// and current panel, rebinds the buttons of the visible side(s) and raises only those.
	/// </summary>
	void SetButtonArraysRespectively(bool hide)
	{
		// Without a scene no tween is started, so the groups stay where they are.
		if(scene == null)
		{
			return;
		}
		
		bool resetLeft = hide;
		bool resetRight = hide;
		if (!hide)
        {
            // Falls back to panel 0 when ScenePanel is missing, since an unassigned or destroyed
            // Unity object tests false.
            int panel = 0;
            if (scene != null && scene.ScenePanel)
            {
                panel = scene.ScenePanel.CurrentScreen;
            }
			// In every case below, buttonIndex is set to the panel number itself; slotIndex is
			// only assigned in the non-village cases.
			if(scene.isVillage)
			{
	            switch (panel)
	            {
					// Village panels 1 and -1 bind the same four screens in the same order, on
					// opposite sides.
					case 1:
					    LeftArrows.gameObject.SetActiveRecursively(false);
					    RightArrows.gameObject.SetActiveRecursively(true);
					    resetLeft = true;
					    resetRight = false;
						if(m_RightBinds.ContainsKey(m_RightButtons[0]))
						{
							m_RightBinds[m_RightButtons[0]].screenId = EScreenID.arena;
							m_RightBinds[m_RightButtons[0]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[0]].screenId );
							m_RightBinds[m_RightButtons[0]].buttonIndex = 1;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[1]))
						{
							m_RightBinds[m_RightButtons[1]].screenId = EScreenID.inf_board;
							m_RightBinds[m_RightButtons[1]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[1]].screenId );
							m_RightBinds[m_RightButtons[1]].buttonIndex = 1;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[2]))
						{
							m_RightBinds[m_RightButtons[2]].screenId = EScreenID.tavern;
							m_RightBinds[m_RightButtons[2]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[2]].screenId );
							m_RightBinds[m_RightButtons[2]].buttonIndex = 1;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[3]))
						{
							m_RightBinds[m_RightButtons[3]].screenId = EScreenID.guard;
							m_RightBinds[m_RightButtons[3]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[3]].screenId );
							m_RightBinds[m_RightButtons[3]].buttonIndex = 1;
						}
					    localOriginalPosition = -175;
					    break;
					// The centre village panel shows both groups with three targets each. The
					// fourth button on each side is deactivated after the group-wide activation
					// above, which would otherwise re-enable it; the -1 case's recursive
					// activation of LeftArrows brings the left one back.
					case 0:
					    LeftArrows.gameObject.SetActiveRecursively(true);
					    RightArrows.gameObject.SetActiveRecursively(true);
					    resetLeft = false;
					    resetRight = false;
						if(m_LeftBinds.ContainsKey(m_LeftButtons[0]))
						{
							m_LeftBinds[m_LeftButtons[0]].screenId = EScreenID.cave;
							m_LeftBinds[m_LeftButtons[0]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[0]].screenId );
							m_LeftBinds[m_LeftButtons[0]].buttonIndex = 0;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[1]))
						{
							m_LeftBinds[m_LeftButtons[1]].screenId = EScreenID.shrooms;
							m_LeftBinds[m_LeftButtons[1]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[1]].screenId );
							m_LeftBinds[m_LeftButtons[1]].buttonIndex = 0;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[2]))
						{
							m_LeftBinds[m_LeftButtons[2]].screenId = EScreenID.fair;
							m_LeftBinds[m_LeftButtons[2]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[2]].screenId );
							m_LeftBinds[m_LeftButtons[2]].buttonIndex = 0;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[3]))
						{
							m_LeftBinds[m_LeftButtons[3]].Label.transform.parent.gameObject.SetActiveRecursively(false);
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[0]))
						{
							m_RightBinds[m_RightButtons[0]].screenId = EScreenID.merchant;
							m_RightBinds[m_RightButtons[0]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[0]].screenId );
							m_RightBinds[m_RightButtons[0]].buttonIndex = 0;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[1]))
						{
							m_RightBinds[m_RightButtons[1]].screenId = EScreenID.mansion;
							m_RightBinds[m_RightButtons[1]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[1]].screenId );
							m_RightBinds[m_RightButtons[1]].buttonIndex = 0;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[2]))
						{
							m_RightBinds[m_RightButtons[2]].screenId = EScreenID.market;
							m_RightBinds[m_RightButtons[2]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[2]].screenId );
							m_RightBinds[m_RightButtons[2]].buttonIndex = 0;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[3]))
						{
							m_RightBinds[m_RightButtons[3]].Label.transform.parent.gameObject.SetActiveRecursively(false);
						}
					    localOriginalPosition = -210;
					    break;
					case -1:
					    LeftArrows.gameObject.SetActiveRecursively(true);
					    RightArrows.gameObject.SetActiveRecursively(false);
					    resetLeft = false;
					    resetRight = true;
						if(m_LeftBinds.ContainsKey(m_LeftButtons[0]))
						{
							m_LeftBinds[m_LeftButtons[0]].screenId = EScreenID.arena;
							m_LeftBinds[m_LeftButtons[0]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[0]].screenId );
							m_LeftBinds[m_LeftButtons[0]].buttonIndex = -1;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[1]))
						{
							m_LeftBinds[m_LeftButtons[1]].screenId = EScreenID.inf_board;
							m_LeftBinds[m_LeftButtons[1]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[1]].screenId );
							m_LeftBinds[m_LeftButtons[1]].buttonIndex = -1;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[2]))
						{
							m_LeftBinds[m_LeftButtons[2]].screenId = EScreenID.tavern;
							m_LeftBinds[m_LeftButtons[2]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[2]].screenId );
							m_LeftBinds[m_LeftButtons[2]].buttonIndex = -1;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[3]))
						{
							m_LeftBinds[m_LeftButtons[3]].screenId = EScreenID.guard;
							m_LeftBinds[m_LeftButtons[3]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[3]].screenId );
							m_LeftBinds[m_LeftButtons[3]].buttonIndex = -1;
						}
					    localOriginalPosition = -175;
	                    break;
	            }
			}
			else
			{
				// Outside the village only panels 0 and -1 are handled. Any unmatched panel, here
				// or in the village switch, leaves resetLeft and resetRight false, so both groups
				// rise to the previous localOriginalPosition with their previous bindings.
				switch (panel)
	            {
					case 0:
					    LeftArrows.gameObject.SetActiveRecursively(false);
					    RightArrows.gameObject.SetActiveRecursively(true);
					    resetLeft = true;
					    resetRight = false;
						if(m_RightBinds.ContainsKey(m_RightButtons[0]))
						{
							m_RightBinds[m_RightButtons[0]].screenId = EScreenID.wall;
							m_RightBinds[m_RightButtons[0]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[0]].screenId );
							m_RightBinds[m_RightButtons[0]].buttonIndex = 0;
							// GoToScreen sends this -1 with ResetCurrscreen when one of these four
							// buttons is clicked.
							m_RightBinds[m_RightButtons[0]].slotIndex = -1;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[1]))
						{
							m_RightBinds[m_RightButtons[1]].screenId = EScreenID.road;
							m_RightBinds[m_RightButtons[1]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[1]].screenId );
							m_RightBinds[m_RightButtons[1]].buttonIndex = 0;
							m_RightBinds[m_RightButtons[1]].slotIndex = -1;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[2]))
						{
							m_RightBinds[m_RightButtons[2]].screenId = EScreenID.landscape;
							m_RightBinds[m_RightButtons[2]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[2]].screenId );
							m_RightBinds[m_RightButtons[2]].buttonIndex = 0;
							m_RightBinds[m_RightButtons[2]].slotIndex = -1;
						}
						if(m_RightBinds.ContainsKey(m_RightButtons[3]))
						{
							m_RightBinds[m_RightButtons[3]].screenId = EScreenID.stable;
							m_RightBinds[m_RightButtons[3]].Label.LocaleID = GetLocaleID( m_RightBinds[m_RightButtons[3]].screenId );
							m_RightBinds[m_RightButtons[3]].buttonIndex = 0;
							m_RightBinds[m_RightButtons[3]].slotIndex = -1;
						}
					    localOriginalPosition = -175;
					    break;
					case -1:
					    LeftArrows.gameObject.SetActiveRecursively(true);
					    RightArrows.gameObject.SetActiveRecursively(false);
					    resetLeft = false;
					    resetRight = true;
						if(m_LeftBinds.ContainsKey(m_LeftButtons[0]))
						{
							m_LeftBinds[m_LeftButtons[0]].screenId = EScreenID.tower;
							m_LeftBinds[m_LeftButtons[0]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[0]].screenId );
							m_LeftBinds[m_LeftButtons[0]].buttonIndex = -1;
							// These four targets go to World.AssignScreen on click, which passes
							// buttonIndex rather than slotIndex.
							m_LeftBinds[m_LeftButtons[0]].slotIndex = 0;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[1]))
						{
							m_LeftBinds[m_LeftButtons[1]].screenId = EScreenID.treasury;
							m_LeftBinds[m_LeftButtons[1]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[1]].screenId );
							m_LeftBinds[m_LeftButtons[1]].buttonIndex = -1;
							m_LeftBinds[m_LeftButtons[1]].slotIndex = 0;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[2]))
						{
							m_LeftBinds[m_LeftButtons[2]].screenId = EScreenID.village;
							m_LeftBinds[m_LeftButtons[2]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[2]].screenId );
							m_LeftBinds[m_LeftButtons[2]].buttonIndex = -1;
							m_LeftBinds[m_LeftButtons[2]].slotIndex = 0;
						}
						if(m_LeftBinds.ContainsKey(m_LeftButtons[3]))
						{
							m_LeftBinds[m_LeftButtons[3]].screenId = EScreenID.golden_mine;
							m_LeftBinds[m_LeftButtons[3]].Label.LocaleID = GetLocaleID( m_LeftBinds[m_LeftButtons[3]].screenId );
							m_LeftBinds[m_LeftButtons[3]].buttonIndex = -1;
							m_LeftBinds[m_LeftButtons[3]].slotIndex = 0;
						}
					    localOriginalPosition = -175;
	                    break;
	            }
			}
        }
		if(LeftArrows != null)
		{
	        Vector3 tmp = LeftArrows.localPosition;
	        // Worked example: village panel 1 gives resetLeft true and localOriginalPosition -175,
	        // so the left group tweens to y -450 and the right to -175 over 0.15 s, with x and z
	        // kept.
	        tmp.y = hide || resetLeft ? -450 : localOriginalPosition;
	        TweenPosition.Begin(LeftArrows.gameObject, 0.15f, tmp);
		}
		if(RightArrows != null)
		{
	        Vector3 tmp = RightArrows.localPosition;
	        tmp.y = hide || resetRight ? -450 : localOriginalPosition;
	        TweenPosition.Begin(RightArrows.gameObject, 0.15f, tmp);
		}
	}
}
