/*
 * Runs a tutorial step that points an arrow at a named scene object and ends when the player
 * releases a click on this object. Init may call the step's init function on the current screen
 * and places the arrow. On the slot machine screen it sends SetEnable with enabled false. It then
 * asks BringToFront to raise the step's elements and calls StartDone once that finishes. Stop
 * calls the close function, re-enables the elements, notifies listeners and destroys the arrow.
 * ResetLocks does the same without the close call or the notification.
 */
using UnityEngine;

partial class TutorialArrowAction : TBaseAction
{
    GameObject m_gui_arrow;

    private void OnClickScreen()
    {
        m_Stop = true;
    }

    protected override void Init(ElementTutorial et)
    {
        // The UIButtonMessage calls OnClickScreen on this object when a press is released, which
        // sets m_Stop.
        UIButtonMessage msg = gameObject.AddComponent<UIButtonMessage>();
        msg.functionName = "OnClickScreen";
        msg.target = transform.gameObject;
        msg.trigger = UIButtonMessage.Trigger.OnRelease;

        float zPos = -2f;

        if (et.CallFuncInit != string.Empty)
        {
            World.GetCurrentScreenBase().CallFunc(et.CallFuncInit);
        }
		
        // With the merchant target no arrow is created.
        if(et.m_GUIArrowTarget != "merchant")
		{ 
			Vector3 pos = Vector3.zero;
			
			string guiRes = "GUIInterface/GUITutorArrowMerch";
			
			// Targets not listed below leave parent null, which puts the arrow at the scene root.
			Transform parent = null;
			
			switch(et.m_GUIArrowTarget)
			{
            	case "merchant":
				pos.x = 50;
				pos.y = 50;
				parent = GameObject.Find("Merchant").transform;
				break;
				
				case "tower":
				// Each named object must exist; Find returns null otherwise and reading transform
				// throws.
				parent = GameObject.Find("tutor_tower").transform;
				break;
				
				case "gold_mine":
				parent = GameObject.Find("tutor_gold").transform;
				break;
				
				case "treasury":
				parent = GameObject.Find("tutor_tre").transform;
				// Some targets change only the arrow's depth: treasury and landscape use -3,
				// stable uses -4 and all others keep -2.
				zPos = -3;
				break;
				
				case "wall":
				parent = GameObject.Find("tutor_wall").transform;
				break;
				
				case "road":
				parent = GameObject.Find("tutor_road").transform;
				break;
				
				case "stable":
				parent = GameObject.Find("tutor_stable").transform;
				zPos = -4;
				break;
				
				case "landscape":
				parent = GameObject.Find("tutor_land").transform;
				zPos = -3;
				break;
				
				case "bartender":
				parent = GameObject.Find("tutor_bart_slot").transform;
				break;
				
				case "stranger":
				parent = GameObject.Find("tutor_strang").transform;
				break;
				
				case "slot_machine":
				pos.x = 50;
				parent = GameObject.Find("tutor_bart_slot").transform;
				break;
				
				case "mining":
				pos.x = 50;
				parent = GameObject.Find("tutor_mining").transform;
				break;
				
				case "alchemy":
				pos.x = -50;
				parent = GameObject.Find("tutor_alchemy").transform;
				break;
				
				case "tutor_merch1":
				parent = GameObject.Find("tutor_target1").transform;
				break;

				case "skillbonus":
				parent = GameObject.Find("tutor_target2").transform;
				break;

				case "outfit":
				parent = GameObject.Find("tutor_target3").transform;
				break;
				
				case "comb_11":
				parent = GameObject.Find("comb_11").transform;
				pos.x = -108;
				break;
			}
			
			// The slot_tutor_2 step overrides any target and parents the arrow to the current
			// combination's object at local x -108.
			if(m_et.CallFuncClose == "slot_tutor_2")
			{
				parent = GameObject.Find(SlotMashineHandler.BuildCombinationId()).transform;
				pos.x = -108;
			}
			
			m_gui_arrow = World.CreateDialog(guiRes, "Arrow", false);
			
			m_gui_arrow.BroadcastMessage("UpdateDirection", et.m_ArrowToObject);
			
			// Reparenting keeps world scale, so local scale is reset to one afterwards.
			m_gui_arrow.transform.parent = parent;
			
			m_gui_arrow.transform.localScale = Vector3.one;
			
			Vector3 lpos = m_gui_arrow.transform.localPosition;
			
			lpos.z = zPos;
			
			lpos.x = pos.x;
			lpos.y = pos.y;

			m_gui_arrow.transform.localPosition = lpos;
		}
		
		// The two branches exclude each other, so at most one toggle runs; Stop and ResetLocks
		// repeat the same pair with false.
		if(m_et.m_ScreenIDTutor == EScreenID.slot_mashine && m_et.CallFuncClose != "slot_tutor_2")
		{
			ToggleScreenElements(true, m_et.m_NotDisableElementNames);
		}
		
		if(m_et.CallFuncClose == "slot_tutor_2")
		{
			ToggleScreenElements(true, SlotMashineHandler.GetCombinationNames());
		}
		
		BringToFront(et, OnBroughtToFront);
    }
	
	/// <summary>
	/// disable is inverted into enabled: true sends enabled false to the UI root, then the same
	/// flag with arr as items to the tutorial canvas.
	/// </summary>
	private void ToggleScreenElements(bool disable, string[] arr)
	{
		Options dataForEnable = new Options();
		dataForEnable.enabled = !disable;
		World.GetUiRootObject().SendMessage("SetEnable", dataForEnable, SendMessageOptions.DontRequireReceiver);
		
		// The tutorial canvas must exist; Find returns null otherwise and the SendMessage call
		// throws.
		GameObject canvas = GameObject.Find(ScreenOptions.GetTutorialCanvasName());
		
		dataForEnable = new Options();
		dataForEnable.enabled = !disable;
		dataForEnable.items = arr;
		canvas.SendMessage("SetEnable", dataForEnable);
	}

    protected override void Stop()
    {
        // The close function runs before the elements are re-enabled.
        if (m_et.CallFuncClose != string.Empty)
        {
            World.GetCurrentScreenBase().CallFunc(m_et.CallFuncClose);
        }
		
		if(m_et.m_ScreenIDTutor == EScreenID.slot_mashine && m_et.CallFuncClose != "slot_tutor_2")
		{
			ToggleScreenElements(false, m_et.m_NotDisableElementNames);
		}
		
		if(m_et.CallFuncClose == "slot_tutor_2")
		{
			ToggleScreenElements(false, SlotMashineHandler.GetCombinationNames());
		}

        Notify(null, null);

        DestroyObject(m_gui_arrow);
    }

    internal override void ResetLocks()
    {
		if(m_et.m_ScreenIDTutor == EScreenID.slot_mashine && m_et.CallFuncClose != "slot_tutor_2")
		{
			ToggleScreenElements(false, m_et.m_NotDisableElementNames);
		}
		
		if(m_et.CallFuncClose == "slot_tutor_2")
		{
			ToggleScreenElements(false, SlotMashineHandler.GetCombinationNames());
		}
        DestroyObject(m_gui_arrow);
        // Unlike Stop, no close function runs and listeners are not notified.
        m_Stop = true;
    }

    /// <summary>
    /// The step has started once its elements are in front.
    /// </summary>
    private void OnBroughtToFront(object sender, System.EventArgs e)
    {
        StartDone();
    }
}
