/*
 * Unity component that holds the static current screen ID, screen instance and progress; Start
 * marks the handler ready.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


class ScreenHandler : MonoBehaviour
{
    Dictionary<string, int> IDCount;

    internal static int StepCounter = 0;
    int m_ResCountLastFrame = 0;
    bool m_Restarted = false;

    internal static EScreenProgress Progress;

    internal static EScreenID CurrentScreenId = EScreenID.init;
    internal static ScreenBase CurrentScreen = null;

	public ScreenHandler()
	{
		IDCount = new Dictionary<string, int>();
	}
	
	static internal event EventHandler ScreenChanged;
	
	void Start () 
	{		
		MarkReady();
	}
	
	private void On_ItemAdd(object sender, EventArgs e)
	{
	}
	
	private void ResetProgress()
	{
		IDCount.Clear();
        m_ResCountLastFrame = 0;
        StepCounter = 0;
        Progress = EScreenProgress.done;

        ResourceHandler.RemoveAllAdded(new EventHandler(On_ItemAdd));

        // The current ID is set to invalid and a blank packet is queued before the current screen
        // reloads; CurrentScreen must be non-null here.
        CurrentScreenId = EScreenID.invalid;
        ServerHandler.QueuePacket(new BlankPacket());
        
        CurrentScreen.Reload();
	}

    internal void MarkReady()
	{
		m_Restarted = true;
	}

    internal void Quit()
    {
        Application.Quit();
    }
}
