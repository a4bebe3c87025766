using GUIJalrizo;

/// <summary>
/// Tutorial step that ends on a click on the in-game GUI element named GUITargetElementName. The
/// element keeps its own click handler, which still runs after the step has ended.
/// </summary>
class ElementClickExAction : TBaseAction
{
	private ElementBase m_Element;

	private ElementBase.ClickEventDelegate m_Click;

	protected override void Init(ElementTutorial et)
	{
		m_et = et;
		m_Element = World.GetScreenManager().guiScreensInGame.FindElementByName(et.GUITargetElementName);
		if (m_Element != null)
		{
			m_Click = m_Element.ClickEvent;
			m_Element.ClickEvent = new ElementBase.ClickEventDelegate(OnElementClick);
		}
		StartDone();
	}

	private void OnElementClick(object sender, EventData e)
	{
		ResetLocks();
		if (m_Click != null)
		{
			m_Click(sender, e);
		}
	}

	protected override void Stop()
	{
		Notify(null, null);
	}

	internal override void ResetLocks()
	{
		if (m_Element != null)
		{
			m_Element.ClickEvent = m_Click;
		}
		m_Stop = true;
	}
}
