/*
 * Runs a tutorial step that builds a one-pixel black texture at ALPHA_SHADOW alpha and waits for a
 * named screen callback to set m_Stop. Init hooks that callback on the current screen when a wait
 * event is named. With WaitScreen set, setup finishes through a screen-ready listener once the
 * step's screen is current; otherwise it finishes at once. Stop notifies listeners and removes
 * that listener.
 */
using UnityEngine;


partial class WaitTutorialAction : TBaseAction {

	Texture2D m_Texture;
    private bool m_SubscribedToep;


	public WaitTutorialAction()      
    {
    }

    protected override void Init(ElementTutorial et)
    {         
        m_et = et;
		        m_Texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        m_Texture.name = "TEventWait";
        m_Texture.SetPixel(0, 0, new Color(0.0f, 0f, 0f, ALPHA_SHADOW));
        m_Texture.Apply();
        if (m_et.WaitEvent != string.Empty)
        {
            CallbackArgs evndata = new CallbackArgs();
            evndata.ClickSender = null;
            evndata.ClickArgs = null;


            CallbackWrap cb1 = World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
            if (cb1 != null)
            {

                // This hook leaves m_SubscribedToep false, so UpdateState assigns the same handler
                // again.
                cb1.Handler = new GUIJalrizo.ElementBase.ClickEventDelegate(OnStopStepTutorEx);
                cb1.CallbackState = evndata;
            }
            else
            {
                // Рассылка информации о проходении шагов
              
                    ServerHandler.QueuePacketWithCallback(new EndTutorialPacket(), null);
            }
        }

        if (et.WaitScreen)         
            World.AddScreenReadyListener(UpdateState);            
        else
        {
            UpdateState();
            StartDone(); 
        }
    }
	
    void OnStopStepTutorEx(object sender, System.EventArgs e)
    {
        m_Stop = true;
    }

    protected override void Stop()
    {
        Notify(null, null);
        // This covers a WaitScreen step stopped before its screen became current.
        World.RemoveScreenReadyListener(UpdateState);
    }

    internal override void ResetLocks()
    {
        m_Stop = true;
    }

    /// <summary>
    /// With WaitScreen set the step starts once its screen is current.
    /// </summary>
    void UpdateState(object sender, System.EventArgs e)
    {
        // Ready events from other screens are ignored, and the listener stays registered.
        if (World.GetCurrentScreen() != m_et.m_ScreenID)
            return;
        World.RemoveScreenReadyListener(UpdateState);
        UpdateState();
        StartDone();
    }

    /// <summary>
    /// Takes over the wait event of the current screen, which may have been built after Init.
    /// </summary>
    void UpdateState()
    {
        // The flag prevents the handler being reassigned after a successful hook. A missing
        // callback leaves the flag false, so the next call retries.
        if (m_et.WaitEvent == string.Empty || m_SubscribedToep)
            return;
        CallbackWrap cb = World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
        if (cb != null)
        {
            cb.Handler = new GUIJalrizo.ElementBase.ClickEventDelegate(OnStopStepTutorEx);
            m_SubscribedToep = true;
        }
    }
}
