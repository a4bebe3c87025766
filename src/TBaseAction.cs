/*
 * Abstract base for tutorial step components that wait for a user action. Create adds the concrete
 * subclass chosen by the element's m_UserAction to a GameObject and records the step; Initialize
 * then stores the element, hides its listed GUI elements and calls the subclass Init. A subclass
 * calls StartDone once it is set up, and Notify when the step ends, which shows the hidden
 * elements again, raises ActionClosed and destroys the component. A stop can be requested by
 * setting m_Stop, which the next Update turns into one Stop call.
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

// Базовый класс дял объектов, выполняющий действие (подсказщик => пользователь)
abstract class TBaseAction: UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Stop request flag; Update clears it before calling Stop, so each request yields a single
    /// Stop call on the next frame.
    /// </summary>
    protected bool m_Stop = false;
    internal bool use_window = true;
    internal const int ACTION_DEPTH = -20;
    internal const float ALPHA_SHADOW = 0.35f;
    internal bool UseCorrection = true;
    private Dictionary<string, ElementBase.ClickEventDelegate> m_RollBackClick = new Dictionary<string, ElementBase.ClickEventDelegate>();
    
    /// <summary>
    /// Shared by every action instance because it is static; Notify forwards its own sender and
    /// args to it.
    /// </summary>
    internal static EventHandler ActionClosed;
    protected UnityEngine.Rect m_RectTxt = new Rect();
    protected ElementTutorial m_et;
    private EventHandler m_Event_BringToFront;
    private List<TutorialState> m_BringToFrontEls = new List<TutorialState>();
    /// <summary>
    /// Stays -1 until Create assigns the step number.
    /// </summary>
    private int m_step = -1;

    protected abstract void Init(ElementTutorial et);

    protected abstract void Stop();

    internal abstract void ResetLocks();

    internal static EventHandler Created = null;

    internal void Hide()
    {
    }


    internal int Step
    {
        get { return m_step; }
        set { m_step = value; }
    }

    /// <summary>
    /// Called by subclasses after setup: raises the static Created event with this action as
    /// sender, then drops the "tutorial" loaded-asset key.
    /// </summary>
    protected void StartDone()
    {
        if (Created != null)
        {
            Created(this, null);
        }
        World.RemoveLoadedAssetKey("tutorial");
    }   

    /// <summary>
    /// Reruns the subclass Init with the element stored by Initialize, so Initialize must have run
    /// first.
    /// </summary>
    internal void Reinit(bool Correction)
    {
        UseCorrection = Correction;
        Init(m_et);
    }

    private void Update()
    {
        if (m_Stop)
        {
            m_Stop = false;
            Stop();
        }
    }

    internal bool IsSentProgres()
    {
        return m_et.SentProgress;
    }

    /// <summary>
    /// Rollback runs before ActionClosed so the hidden elements are visible again when listeners
    /// react; Unity destroys the component at the end of the frame, so code after this call still
    /// runs.
    /// </summary>
    protected void Notify(object sender, EventArgs e)
    {
        Rollback(m_et);
        if (ActionClosed != null)
        {
            ActionClosed(sender, e);
        }
        UnityEngine.Object.Destroy(this);
    }
    
    internal void Initialize(ElementTutorial et)
    {

        World.Instance.m_SpinnerHandler.SetState("Tutorial_init", true);
         m_et = et;
        ShowElements(false, et);
        World.Instance.m_SpinnerHandler.SetState("Tutorial_init", false);
        Init(et);
        World.RemoveLoadedAssetKey("InitTutor");
    }


    /// <summary>
    /// Only entries placed on gui_screeans are looked up, by name, in the in-game GUI screens and
    /// get IsVisible set to bshow; other placements are skipped. A null or empty name list does
    /// nothing, and a missing element is only logged when debug logging is on.
    /// </summary>
    private void ShowElements(bool bshow, ElementTutorial et)
    {
        ScreenBase screen = World.GetCurrentScreenBase();
        if ((et.m_HidenElementNames != null) && (et.m_HidenElementNames.Length > 0))
        {
            for (int i = 0; i < et.m_HidenElementNames.Length; i++)
            {
               

                ElementBase eb = null;
                switch (et.m_HidenElementNames[i].m_Placement)
                {
                    case UiLayer.gui_screeans:
                        eb = World.GetScreenManager().guiScreensInGame.FindElementByName(et.m_HidenElementNames[i].name);
                        if (eb != null)
                        {
                            eb.IsVisible = bshow;
                        }
                        else if (World.UseDebugLog)
                        {
                            UnityEngine.Debug.LogError("ERROR eb==null " + et.m_HidenElementNames[i].name);
                        }
                        break;
                    case UiLayer.error:
                        break;
                    default:
                        break;
                }
             }
        }
    }

    private void Rollback(ElementTutorial et)
    {

        World.Instance.m_SpinnerHandler.SetState("Tutorial_roll", true);
        ShowElements(true, et);
        World.Instance.m_SpinnerHandler.SetState("Tutorial_roll", false);
    }

    /// <summary>
    /// Each trigger kind maps to one concrete action added as a component to go; the step number is
    /// stored on it before it is returned, and calling Initialize is left to the caller.
    /// </summary>
    internal static TBaseAction Create(ElementTutorial et, int step, GameObject go)
    {
        TBaseAction tba = null;
        switch (et.m_UserAction)
        {
            case TutorialTrigger.screentap:
                tba = go.AddComponent<TutorialWaitAction2>();
                break;
            case TutorialTrigger.screentapex:
                tba = go.AddComponent<TutorialArrowAction>();
                break;
            case TutorialTrigger.nextlocation:
                tba = go.AddComponent<SwipeTutorial>();
                break;
            case TutorialTrigger.elementclick:
                tba = go.AddComponent<TutorialBlockAction>();
                break;
            case TutorialTrigger.clicksceneobject:
                tba = go.AddComponent<ArenaArrowTutorial>();
                break;
            case TutorialTrigger.moveitemtoequip:
                tba = go.AddComponent<MoveItemToEquipAction>();
                break;
            case TutorialTrigger.external:
                tba = go.AddComponent<ExternalAction>();
                break;
            case TutorialTrigger.elementclickex:
                tba = go.AddComponent<ElementClickExAction>();
                break;
            case TutorialTrigger.elementclicksimple:
                tba = go.AddComponent<TutorialWaitAction>();
                break;
            case TutorialTrigger.tapscreenortopels:
                tba = go.AddComponent<TTapScreenOrTopEls>();
                break;
            case TutorialTrigger.waitevent:
                tba = go.AddComponent<WaitTutorialAction>();
                break;
            case TutorialTrigger.waiteventnowindow:
                tba = go.AddComponent<WaitForWinLoseAction>();
                break;
            default:
                break;
        }
        tba.Step = step;
        return tba;
    }

    protected void BringToFront(ElementTutorial et)
    {
        BringToFront(et, null);
    }


    /// <summary>
    /// The actions pull their own elements forward; the callback tells them the step has started.
    /// </summary>
    protected void BringToFront(ElementTutorial et, EventHandler e)
    {
        // The callback runs synchronously with this action as sender and null args; a null
        // callback is skipped.
        if (e != null)
        {
            e(this, null);
        }
    }

    private void OnWaitDone(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {

    }


    private void OnStopStepTutorEx(object sender, EventArgs ed)
    {
        if (World.UseDebugLog)
        {
            UnityEngine.Debug.LogError(" OnStopStepTutorEx OnStopStepTutorEx OnStopStepTutorEx OnStopStepTutorEx");
        }
        CallbackArgs ea = (CallbackArgs)sender;
        EventArgs e = (EventArgs)(ea.ClickArgs);
        ElementBase eb = (ElementBase)(ea.ClickSender);
        ElementBase.ClickEventDelegate ceh = m_RollBackClick[eb.ElementName];
        eb.ClickEvent = ceh;
        ResetLocks();
        m_Stop = true;
    }
}
