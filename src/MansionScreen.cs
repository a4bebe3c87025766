/*
 * Shows the mansion with the avatar HUD and a scrollable page view. GetState saves the current
 * UIDraggablePanel page as PointData, and Init restores it. Init also makes mansion the previous
 * and base screen and may start the tutorial. Close only forwards Close to the SceneHandler and
 * returns true, and OnDestroy does nothing.
 */
using System;

internal partial class MansionScreen : ScreenBase
{
	private int m_ActiveScreen;
	
	internal MansionScreen()
	{
	}
	
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.mansion;
		}
	}
	
	internal override bool CanSetScreen()
	{
		return false;
	}
	
	internal override int GetStartStepTutorial(int step)
	{
		// Always 33, whatever step is passed in.
		return 33;
	}
	
	protected override void OnDestroy()
	{
	}
	
	internal override bool Close(EventHandler clb, bool exit)
	{
		SceneHandler component = this.m_ScreenGameObject.GetComponent<SceneHandler>();
		if (component != null)
		{
			component.SendMessage("Close");
		}
		return true;
	}
	
	protected override bool IsContainsBackBtn()
	{
		return false;
	}
	
	protected override bool IsContainsHelpBtn()
	{
		return false;
	}
	
	internal override object GetState()
	{
		return new PointData
		{
			point = UIDraggablePanel.mCurrentScreen
		};
	}
	
	internal override int GetHelpID()
	{
		if (this.m_UpdateWnd != null)
		{
			return this.m_UpdateWnd.GetHelpID();
		}
		if (this.m_ScreenGameObject != null)
		{
			SceneHandler component = this.m_ScreenGameObject.GetComponent<SceneHandler>();
			if (component != null)
			{
				return component.GetHelpID();
			}
		}
		// The help ID falls back from the building window to the SceneHandler, and then to the
		// screen's own enum value cast to int.
		return (int)this.ScreenID;
	}
	
	protected override bool IsPossibleTutorStep(int step)
	{
		switch (step)
		{
		case 34:
			return true;
		case 35:
			return true;
		case 36:
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Builds the mansion view on its own layer, at the page a saved state gives (else the first).
	/// </summary>
	private void InitView(object state)
	{
		if (World.GetHudHandler() == null)
		{
			World.CreateDialog("GUIInterface/GUIHud", ScreenOptions.ScreenHud(), false);
		}
		World.GetHudHandler().SetHudState(HudMode.avatar);
		World.GetHudHandler().RefreshHud();
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIMansion", ScreenOptions.Mansion(), false);
		// The "Mansion" layer must exist in the project; NameToLayer returns -1 for an unknown
		// name.
		this.m_ScreenGameObject.layer = UnityEngine.LayerMask.NameToLayer("Mansion");
		// Any state that isn't PointData, including null, starts the view at page 0.
		UIDraggablePanel.mCurrentScreen = (state is PointData) ? ((PointData)state).point : 0;
	}
	
	internal override void Init(object state)
	{
		this.InitView(state);
		World.PreviousScreen = EScreenID.mansion;
		ResourceHandler.SetBaseScreen(EScreenID.mansion);
		// Step 34 is checked only while both the MANSION and TUTOR_CANCEL flags are clear.
		if (World.Progression.IsFlagClear("MANSION"))
		{
			if (World.Progression.IsFlagClear(TutorialFlag.TUTOR_CANCEL.ToString()))
			{
				// The character is marked as in the tutorial before the step check.
				this.m_Char.InTutorial = true;
				World.CheckTutorialStep(34u);
			}
		}
	}
}
