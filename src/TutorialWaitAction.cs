using System;
using UnityEngine;

partial class TutorialWaitAction : TBaseAction
{
	bool arrowShown;

	bool waitDone;

	public TutorialWaitAction()
	{
	}

	protected override void Init(ElementTutorial et)
	{
		this.m_et = et;
		if (et.WaitScreen)
		{
			// The listener fires on every ready screen, and waitDone keeps ShowTarget and
			// StartDone to a single call.
			World.AddScreenReadyListener(new EventHandler(this.OnQuestUpdated));
		}
		else
		{
			this.ShowTarget();
			base.StartDone();
		}
	}

	protected override void Stop()
	{
		this.Notify(null, null);
		// A new delegate for the same method on the same instance compares equal, so this removes
		// the one added in Init.
		World.RemoveScreenReadyListener(new EventHandler(this.OnQuestUpdated));
	}

	internal override void ResetLocks()
	{
		this.m_Stop = true;
	}

	/// <summary>
	/// With WaitScreen set the target is shown once the step's screen is current.
	/// </summary>
	private void OnQuestUpdated(object sender, EventArgs e)
	{
		if (this.waitDone || World.GetCurrentScreen() != this.m_et.m_ScreenID)
		{
			return;
		}
		this.waitDone = true;
		this.ShowTarget();
		base.StartDone();
	}

	/// <summary>
	/// Pulls the target elements to the step's depth, as SwipeTutorial does.
	/// </summary>
	private void ShowTarget()
	{
		this.arrowShown = true;
		World.GetUiRootObject().BroadcastMessage("TutorialSet_ZOrderCollider", this.m_et.zOrder, SendMessageOptions.DontRequireReceiver);
	}
}
