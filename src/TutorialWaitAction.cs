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
			World.AddQuestUpdatedListener(new EventHandler(this.OnQuestUpdated));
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
		World.RemoveQuestUpdatedListener(new EventHandler(this.OnQuestUpdated));
	}

	internal override void ResetLocks()
	{
		this.m_Stop = true;
	}
}
