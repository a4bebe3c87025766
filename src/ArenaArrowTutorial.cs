/*
 * Runs a tutorial step that points an arrow at the arena or merchant building and pulls that
 * building's collider forward. Init places the arrow, broadcasts the step's z order through
 * ToggleBuildingWindow and sends SetEnable with enabled false to the object named Canvas.
 * ResetLocks undoes this: it broadcasts TutorialReset_Z and ReSetZorderMerchArena, re-enables
 * Canvas, clears m_open and sets m_Stop. Stop calls ResetLocks, then destroys the arrow and
 * notifies listeners.
 */
using UnityEngine;


partial class ArenaArrowTutorial : TBaseAction
{
    /// <summary>
    /// Set by ToggleBuildingWindow(true) in Init and cleared by ResetLocks.
    /// </summary>
    bool m_open;
    GameObject m_gui_arrow;

    protected override void Init(ElementTutorial et)
    {
        // Local depth of the arrow; only the treasury target changes it, to -3.
        float zPos = -2f;
		
		if(!string.IsNullOrEmpty(et.m_GUIArrowTarget))
		{ 
            string guiRes = "GUIInterface/GUITutorArrowMerch";

            Vector3 pos = Vector3.zero;
            // Targets other than arena and merchant keep this object as parent and local x and y
            // at 0.
            Transform parent = base.transform;			
			
			switch(et.m_GUIArrowTarget)
			{
				case "arena":
				guiRes = "GUIInterface/GUITutorArrowMerch";
				pos.x = 130;
				pos.y = -6;
				// The named object must be in the scene; Find returns null otherwise and reading
				// transform throws.
				parent = GameObject.Find("tutor_arena").transform;
				break;
				
				case "merchant":
				guiRes = "GUIInterface/GUITutorArrowMerch";
				pos.x = 130;
				pos.y = 0;
				parent = GameObject.Find("tutor_merch").transform;
				break;
				
				case "tower":
				guiRes = "GUIInterface/GUITutorArrowMerch";
				break;
				
				case "treasury":
				guiRes = "GUIInterface/GUITutorArrowMerch";
				zPos = -3;
				break;
				
				case "wall":
				guiRes = "GUIInterface/GUITutorArrowMerch";
				break;
				
				case "road":
				guiRes = "GUIInterface/GUITutorArrowMerch";
				break;
				
				case "landscape":
				guiRes = "GUIInterface/GUITutorArrowMerch";
				break;
			}
			
			if(m_et.m_GUIArrowTarget != string.Empty)
			{
				m_gui_arrow = World.CreateDialog(guiRes, "Arrow", false);
			
				m_gui_arrow.BroadcastMessage("UpdateDirection", m_et.m_ArrowToObject);
				
				// Setting the parent keeps the arrow's world scale, so local scale is reset to one
				// afterwards to match the parent.
				m_gui_arrow.transform.parent = parent;
				
				m_gui_arrow.transform.localScale = Vector3.one;
				
				Vector3 lpos = m_gui_arrow.transform.localPosition;
				
				// Only the target's x, y and depth are applied: for arena the arrow ends at local
				// (130, -6, -2).
				lpos.z = zPos;
				
				lpos.x = pos.x;
				lpos.y = pos.y;

				m_gui_arrow.transform.localPosition = lpos;
			}
		}

        ToggleBuildingWindow(true);
		
		GameObject canvas = GameObject.Find("Canvas");
		
		if(canvas != null)
		{
			Options dataForEnable = new Options();
			dataForEnable.enabled = false;
			// DontRequireReceiver avoids an error when nothing on Canvas handles SetEnable.
			canvas.SendMessage("SetEnable", dataForEnable, SendMessageOptions.DontRequireReceiver);
		}
    }
	
    protected override void Stop()
    {
        World.RegisterLoadedAssetKey("tutorial");

        ResetLocks();
		
        if (m_et.m_building != EBuildings.invalid && m_open)
        {
            World.GoToScreenWithData(World.GetScreenForBuildingType(m_et.m_building), new ScreenState());
        }

        DestroyObject(m_gui_arrow);
        Notify(null, null);
    }

    internal override void ResetLocks()
    {
        World.GetUiRootObject().BroadcastMessage("TutorialReset_Z", SendMessageOptions.DontRequireReceiver);
        
		GameObject canvas = GameObject.Find("Canvas");
		
		if(canvas != null)
		{
			Options dataForEnable = new Options();
			dataForEnable.enabled = true;
			canvas.SendMessage("SetEnable", dataForEnable);
		}

        ToggleBuildingWindow(false);
		
		World.GetUiRootObject().BroadcastMessage("ReSetZorderMerchArena");

        m_Stop = true;

        m_open = false;

        DestroyObject(m_gui_arrow);
    }

    /// <summary>
    /// Opening pulls the target building's collider to the step's depth (MerchArenaTutor);
    /// ResetLocks sends ReSetZorderMerchArena to put it back.
    /// </summary>
    private void ToggleBuildingWindow(bool open)
    {
        // Closing only records the flag; nothing is broadcast for false.
        m_open = open;
        if (open)
        {
            World.GetUiRootObject().BroadcastMessage("SetZorderMerchArena", m_et.zOrder, SendMessageOptions.DontRequireReceiver);
        }
    }
}
