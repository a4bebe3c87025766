/*
 * Shows the shrooms mine dialog, setting the back HUD when one exists and turning off the spinner
 * keyed by the screen ID's name. Back first pops the cave screen if it is on top, then goes back a
 * screen. OnDestroy clears the sprite animation cache and destroys the dialog.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

internal partial class MineScreen : ScreenBase
{
	private SpriteAnimationClip flood_L;
	
	private SpriteAnimationClip flood_R;
	
	private MiningHandler SHROOM_MiningHandler;
	
	public MineScreen()
	{
	}
	
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.shroomsmine;
		}
	}
	
	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}
	
	internal override bool CanSetScreen()
	{
		return false;
	}
	
	internal override void Init(object state)
	{
		if (World.GetHudHandler() != null)
		{
			World.GetHudHandler().SetHudState(HudMode.back);
		}
		this.InitView();
		// The spinner key is the enum name, e.g. "shroomsmine".
		World.Instance.m_SpinnerHandler.SetState(this.ScreenID.ToString(), false);
	}
	
	private void InitView()
	{
		this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIMine", ScreenOptions.GetDefault(), false);
		this.SHROOM_MiningHandler = this.m_ScreenGameObject.GetComponent<MiningHandler>();
	}
	
	/// <summary>
	/// Draw is overridden empty, so the base drawing doesn't run for this screen.
	/// </summary>
	internal override void Draw()
	{
	}
	
	protected override void Back(object sender, EventArgs eventData)
	{
		World.PopScreenIfTop(EScreenID.cave);
		World.GoBackScreen();
	}
	
	protected override void OnDestroy()
	{
		SpriteAnimationUtility.ClearCache();
		Object.Destroy(this.m_ScreenGameObject);
	}
}
