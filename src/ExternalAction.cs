/// <summary>
/// Tutorial step that something outside the tutorial ends: the screen (or handler) that finishes
/// the task calls TutorialHandler.ActionDone.
/// </summary>
class ExternalAction : TBaseAction
{
	protected override void Init(ElementTutorial et)
	{
		m_et = et;
		if (et.CallFuncInit != string.Empty)
		{
			World.GetCurrentScreenBase().CallFunc(et.CallFuncInit);
		}
		StartDone();
	}

	protected override void Stop()
	{
		if (m_et.CallFuncClose != string.Empty)
		{
			World.GetCurrentScreenBase().CallFunc(m_et.CallFuncClose);
		}
		Notify(null, null);
	}

	internal override void ResetLocks()
	{
		m_Stop = true;
	}
}
