/*
 * A tutorial step that waits for a battle's end event and picks the next step by its outcome. Init
 * points the current screen's wait-event callback at the step's handler. It then starts at once,
 * or, with WaitScreen, waits until the step's screen is current. The handler stops the step, and
 * Stop notifies and drops the screen listener.
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

partial class WaitForWinLoseAction : TBaseAction
{
    bool m_SubscribedToep;
    Texture2D m_Texture;
    ElementBase m_Element;
    bool m_Waiting;


    public WaitForWinLoseAction()
    { 
    }


    protected override void Init(ElementTutorial et)
    {
        m_et = et;

        if (m_et.WaitEvent != string.Empty)
        {
            CallbackArgs evndata = new CallbackArgs();
            evndata.ClickSender = null;
            evndata.ClickArgs = null;


            CallbackWrap cb1 = World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
            cb1.Handler = new ElementBase.ClickEventDelegate(OnStopStepTutorEx);
            cb1.CallbackState = evndata;
        }

        if (et.WaitScreen)
            World.AddScreenReadyListener(UpdateBattleState);
        else
        {
            UpdateBattleState();
            StartDone();
        }
    }


    /// <summary>
    /// The pending step is cleared first, so no event data, or any text other than "win" (50) or
    /// "loose" (51), leaves it at -1.
    /// </summary>
    void OnStopStepTutorEx(object sender, EventData e)
    {
        TutorialHandler.pendingStep = -1;
        m_Stop = true;

        if (e != null)
        {
            if (e.elementText == "win") TutorialHandler.pendingStep = 50;
            if (e.elementText == "loose") TutorialHandler.pendingStep = 51;
        }
    }

    protected override void Stop()
    {
        Notify(null, null);
        World.RemoveScreenReadyListener(UpdateBattleState);
    }

    internal override void ResetLocks()
    {
        m_Stop = true;
    }

    /// <summary>
    /// With WaitScreen set the step starts once its screen is current.
    /// </summary>
    void UpdateBattleState(object sender, EventArgs e)
    {
        if (World.GetCurrentScreen() != m_et.m_ScreenID)
            return;
        // Removed before the step starts, so later screen-ready events cannot start it a second
        // time.
        World.RemoveScreenReadyListener(UpdateBattleState);
        UpdateBattleState();
        StartDone();
    }

    /// <summary>
    /// Takes over the battle's win/lose event of the current screen, which may have been built
    /// after Init.
    /// </summary>
    void UpdateBattleState()
    {
        // The flag keeps the handler from being assigned again once a callback wrap has been
        // found; when none is found yet, a later call can still try.
        if (m_et.WaitEvent == string.Empty || m_SubscribedToep)
            return;
        CallbackWrap cb = World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
        if (cb != null)
        {
            cb.Handler = new ElementBase.ClickEventDelegate(OnStopStepTutorEx);
            m_SubscribedToep = true;
        }
    }
}
