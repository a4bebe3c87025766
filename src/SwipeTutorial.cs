/*
 * Runs a tutorial step that shows a swipe hand and ends when the draggable panel reaches the
 * step's target location. Init subscribes to the static UIDraggablePanel.LocationChanged event and
 * broadcasts the step's z order. ResetLocks unsubscribes, re-enables Canvas and, on the village or
 * mansion screen, that screen's GUI canvas, then destroys the hand. Stop calls ResetLocks before
 * notifying listeners.
 */
using UnityEngine;


internal partial class SwipeTutorial : TBaseAction
{
    GameObject m_gui_swipe;
	/// <summary>
	/// Stays -1 until Init copies the step's target location.
	/// </summary>
	int lastLocation = -1;

    private void OnDestroy()
    {
        // Also removes the hand when this object is destroyed without ResetLocks having run.
        DestroyObject(m_gui_swipe);
    }

    protected override void Init(ElementTutorial parametrs)
    {
        // SwipeLR picks the left-right hand variant.
        string gui_res = parametrs.SwipeLR ?
						"GUIInterface/GUITutorSwipeHandLR" :
						"GUIInterface/GUITutorSwipeHand";
		
        m_gui_swipe = World.CreateDialog(gui_res, "Swipe", false);
        Vector3 pos = m_gui_swipe.transform.localPosition;
        pos.z = -12;
        pos.y = 30;
        m_gui_swipe.transform.localPosition = pos;

		lastLocation = parametrs.m_Targetlocation;

		UIDraggablePanel.LocationChanged += OnDraggablePanelLocationChanged;

        World.GetUiRootObject().BroadcastMessage("TutorialSet_ZOrderCollider", parametrs.zOrder,SendMessageOptions.DontRequireReceiver);
		StartDone();
    }

    protected override void Stop()
    {
        ResetLocks();
        Notify(null, null);
    }

    internal override void ResetLocks()
    {
		// The event is static, so without this the handler would keep firing for this step after
		// it ends.
		UIDraggablePanel.LocationChanged -= OnDraggablePanelLocationChanged;
		
		GameObject canvas = GameObject.Find("Canvas");
		
		if(canvas != null)
		{
			Options dataForEnable = new Options();
			dataForEnable.enabled = true;
			canvas.SendMessage("SetEnable", dataForEnable, SendMessageOptions.DontRequireReceiver);
		}
		
		if(m_et.m_ScreenID == EScreenID.village)
		{
			GameObject canvas_in_village_window = GameObject.Find(ScreenOptions.GetGUICanvasName());
			
			if(canvas_in_village_window != null)
			{
				Options dataForEnable = new Options();
				dataForEnable.items = new string[10];
				
				for(int ci = 0; ci < dataForEnable.items.Length; ci++)
				{
					// Builds the names Item1 to Item10: ci 0 gives Item1 and ci 9 gives Item10.
					dataForEnable.items[ci] = "Item" + (ci + 1).ToString();
				}
				
				dataForEnable.enabled = true;
				canvas_in_village_window.SendMessage("SetEnable", dataForEnable);
			}
		}
		
		if(m_et.m_ScreenID == EScreenID.mansion)
		{
			GameObject canvas_in_mansion_window = GameObject.Find(ScreenOptions.GetGUICanvasName());
			
			if(canvas_in_mansion_window != null)
			{
				Options dataForEnable = new Options();
				
				dataForEnable.enabled = true;
				canvas_in_mansion_window.SendMessage("SetEnable", dataForEnable);
			}
		}

        m_Stop = true;

        DestroyObject(m_gui_swipe);
    }

    /// <summary>
    /// The step ends when the panorama reaches the target location.
    /// </summary>
    private void OnDraggablePanelLocationChanged(int location)
    {
        if (location == lastLocation)
        {
            m_Stop = true;
        }
    }
}
