/*
 * Runs the step-by-step tutorial and a set of small tutorial widgets. TutorialHandler creates the
 * pane and a screen-sized collider in Awake, hooks the static TBaseAction events in Start, and
 * then walks m_Elements through GoToStep, with one action per step. When an action closes,
 * actionClosed either ends the tutorial or goes to the pending or next step, while ResetTutorial
 * cancels it. Both endings send an EndTutorialPacket whose callback requests merchant items.
 * Tutorial state is shared with other code through static fields.
 */
using UnityEngine;

#region handler
internal class TutorialHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is true while a handler object exists.
    /// </summary>
    internal static bool isTutorialActive;

    [SerializeField]
    private bool DBG_MODE;
    [SerializeField]
    private int DBG_START_STEP;

    /// <summary>
    /// -1 means no pending step; any other value makes actionClosed go to that step instead of the
    /// next one, and also keeps a closing element from ending the tutorial.
    /// </summary>
    internal static int pendingStep;
    /// <summary>
    /// Index into m_Elements of the running step, set in GoToStep and read when an action closes or
    /// reports progress.
    /// </summary>
    internal static int currentStep;

    /// <summary>
    /// The step World.CheckTutorialStep asks for; the handler starts there once it has loaded.
    /// </summary>
    internal static int step;

    /// <summary>
    /// Set when a step has no action to run; World.CheckTutorialStep then starts no tutorial.
    /// </summary>
    internal static bool TutorialErrorState;

    public ElementTutorial[] m_Elements;
    /// <summary>
    /// Only one action is held at a time; GoToStep destroys the previous one before creating the
    /// next.
    /// </summary>
    private TBaseAction m_CurrActiveAction;
    private string m_DBG_LastActionStep;
    private bool exitOnFailed;
    private BoxCollider bc;

    private TutorialSteps m_TutorialFlow;
    private GameObject m_Pane;

    private TutorPane m_TutorPane;
    static internal event System.EventHandler OnStarted;

    static TutorialHandler()
    {
        pendingStep = -1;
    }

    internal void Reinit(bool correction)
    {
        m_CurrActiveAction.Reinit(correction);
    }

    /// <summary>
    /// Finds the handler on the tutorial root and hides the current action only when it is a
    /// ConfirmDialogAction; any other action is left as it is.
    /// </summary>
    internal static void Hide()
    {
        var go = GameObject.Find( ScreenOptions.TutorialRootName());
        if( go != null)
        {
            var thnld = go.GetComponent<TutorialHandler>();
            if( thnld != null && thnld.m_CurrActiveAction != null)
            {
                if( (thnld.m_CurrActiveAction) is ConfirmDialogAction)
                    thnld.m_CurrActiveAction.Hide();
            }
        }
    }

    void OnDestroy()
    {
        // Unlocking the screen and removing the pane here undoes them however the handler is
        // destroyed, whether by finishing or by a reset.
        if( World.Instance != null)
            World.Instance.IsScreenLocked = false;
        if( m_TutorPane != null)
            Destroy(m_TutorPane.gameObject);
        TutorialHandler.isTutorialActive = false;
    }

    public void ActionDone()
    {
        if (m_CurrActiveAction != null)
        {
            // Asks the current action to release its locks; a null action is reported rather than
            // thrown.
            m_CurrActiveAction.ResetLocks(); 
        }
        else
            ErrorReporter.SentFormattedMSG("m_CurrActiveAction == null", UnityEngine.StackTraceUtility.ExtractStackTrace());
    }

    void Awake()
    {
        TutorialHandler.isTutorialActive = true;

        m_TutorialFlow = new TutorialSteps();
        // запуск ведущей панельки
        m_Pane = World.CreateDialog("GUIInterface/GUITutorPane", ScreenOptions.GUIWindowTutorName(), false);
        Vector3 pos = m_Pane.transform.localPosition;
        pos.z = -20;
        m_Pane.transform.localPosition = pos;
        m_Pane.transform.localScale = Vector3.one;

        m_TutorPane = m_Pane.GetComponent<TutorPane>();

        // The 8000 by 4800 collider sits at z -20, the same depth as the pane, and covers the
        // screen so taps that reach no element in front land on this object.
        bc = this.gameObject.AddComponent<BoxCollider>();
        bc.size = new Vector3(8000, 4800, 1);
        bc.center = new Vector3(0, 0, -20);
    }

    void Start()
    {
        // The events are assigned, not added, so this handler replaces any earlier subscriber;
        // ResetTutorial later clears ActionClosed.
        TBaseAction.ActionClosed = new System.EventHandler(actionClosed);
        TBaseAction.Created = new System.EventHandler(onActionCreate);
        if( OnStarted != null)
            OnStarted(this, null);
    }

    void actionClosed(object sender, System.EventArgs e)
    {
        // Unity reports a destroyed object as equal to null, so a close arriving after this
        // handler is gone is ignored.
        if( this == null)
            return;
        // The tutorial ends only when the step has m_CloseTutor set and no step is pending; with
        // currentStep 5 and pendingStep 9 it goes to step 9, and with pendingStep -1 and no close
        // mark it goes to step 6.
        if (m_Elements[currentStep].m_CloseTutor && pendingStep == -1)
        {
            if (m_Elements[currentStep].m_ClosePrefName != string.Empty)
                World.Progression.AddFlag(m_Elements[currentStep].m_ClosePrefName);
            // The end of the tutorial is queued first, and OnTutorFinished requests merchant items
            // once it completes.
            ServerHandler.QueuePacketWithCallback(new EndTutorialPacket(), OnTutorFinished);
            Destroy(this.gameObject);
        }
        else
        {
            int nextStep = currentStep + 1;
            if (pendingStep != -1)
                nextStep = pendingStep;
            // Cleared before GoToStep so a pending step is used only once.
            pendingStep = -1;
            GoToStep(nextStep);
        }
    }

    void OnTutorFinished(object sender, System.EventArgs e)
    {
        Packet p = new MerchantItemsPacket();
        ServerHandler.QueuePacketWithCallback(p, Merchant.OnItemsLoaded);
        World.GetUiRootObject().BroadcastMessage("TutorialIsCanceled", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Called by SendMessage from TutorPane's close click; the dialog is moved to z -100, nearer
    /// than the -20 used by the pane and collider.
    /// </summary>
    void CreateDlg()
    {
        WrapWndParams p = Dlg.GetWndParams(91, OnClickDlgBtn);
        GameObject window = Dlg.ShowDialogWindowNGUI(p);
        Vector3 pos = window.transform.localPosition;
        pos.z = -100;
        window.transform.localPosition = pos;
    }

    bool OnClickDlgBtn(object sender, EButton bt)
    {
        // Only Yes resets the tutorial; other buttons do nothing here, and true is returned in
        // every case.
        switch ((EButton)bt)
        {
            case EButton.Yes:
                ResetTutorial();
                break;
        }
        return true;
    }

    /// <summary>
    /// Starts at the step asked for, or at the current screen's start step when that screen cannot
    /// resume there.
    /// </summary>
    internal void ShowTutorialButtonInNewVersion(int _step)
    {
        ScreenBase screen = World.GetCurrentScreenBase();
        GoToStep(screen != null ? screen.GetSafeStepTutor(_step) : _step);
    }

    internal void GoToStep(int step)
    {
        // In debug mode every request goes to DBG_START_STEP, whatever step was asked for.
        if (DBG_MODE)
        {
            step = DBG_START_STEP;
        }

        // Entering step 13 queues a merchant items request with no callback.
        if (step == 13)
        {
            Packet p = new MerchantItemsPacket();
            ServerHandler.QueuePacketWithCallback(p, null);
        }

        // The old action component is destroyed and its reference dropped before the next one is
        // created.
        Destroy(m_CurrActiveAction);
        m_CurrActiveAction = null;

        if (step < m_Elements.Length)
        {
            // Negative steps start at 0, while a step at or past the end of m_Elements resets the
            // tutorial instead.
            if (step < 0)
                step = 0;
            // The pane shows the step's text before the step's action is created.
            m_TutorPane.Init(m_Elements[step]);

            TutorialHandler.currentStep = step;
            m_CurrActiveAction = TBaseAction.Create(m_Elements[step], step, gameObject);
            if (m_CurrActiveAction != null)
            {
                m_CurrActiveAction.Initialize(m_Elements[step]);
            }
            else
            {
                TutorialHandler.TutorialErrorState = true;
                if (World.UseDebugLog)
                {
                    Debug.Log("!!! et == null !!!" + m_Elements[step].m_UserAction.ToString());
                }
            }
        }
        else
        {
            step = 0;
            ResetTutorial();
            return;
        }
    }

    // шлем прогресс на сервер
    void onActionCreate(object sender, System.EventArgs e)
    {
        if( m_CurrActiveAction == null)
            return;

        // Progress is sent only for actions that ask for it, and the step sent is the value
        // World.Progression.SetStep returns for currentStep, not currentStep itself.
        if (m_CurrActiveAction.IsSentProgres())
        {
            uint nstep = World.Progression.SetStep((uint)currentStep);
            Packet p = new SetTutorialStepPacket(nstep);
            ServerHandler.QueuePacketWithCallback(p, null);
        }
    }

    internal void ResetTutorial()
    {
        World.GetUiRootObject().BroadcastMessage("TutorialReset_Z", SendMessageOptions.DontRequireReceiver);
        Dlg.RemoveDialog( 83);
        if (m_CurrActiveAction != null)
        {
            m_CurrActiveAction.ResetLocks(); 
        }
        // ResetLocks stops the action, and its close must not start the next step before this object is gone.
        TBaseAction.ActionClosed = null;
        // Once the action is released, the shown flag is cleared, any transaction lock is cleared,
        // and the cancel flags are recorded before the end packet is queued.
        World.IsTutorialShown = false;
        GameObject trananctionLock = GameObject.Find(ScreenOptions.TransactionProcessName());
        if (trananctionLock != null)
            trananctionLock.SendMessage("ClearTransaction");
        World.Progression.AddFlag(TutorialFlag.NEW_SYSTEM | TutorialFlag.TUTOR_CANCEL);

        var p = new EndTutorialPacket();
        ServerHandler.QueuePacketWithCallback(p, OnTutorCancel);

        GameObject tutorPaneRoot = GameObject.Find( ScreenOptions.GUIWindowTutorName());
        Destroy(tutorPaneRoot);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Static, so it still runs after this handler has been destroyed; it does the same work as
    /// OnTutorFinished.
    /// </summary>
    static void OnTutorCancel(object sender, System.EventArgs e)
    {
        Packet p = new MerchantItemsPacket();
        ServerHandler.QueuePacketWithCallback(p, Merchant.OnItemsLoaded);
        World.GetUiRootObject().BroadcastMessage("TutorialIsCanceled", SendMessageOptions.DontRequireReceiver);
    }
}

public class TutorialSteps
{
    public TutorialSteps()
    {}
}
#endregion

#region dragon minigame functionality
/// <summary>
/// Sets a hand tween's endpoints from m_FromPoint and m_ToPoint, swapped when reverse is set. The
/// points are read only in Start, so values written after it has run do not reach the tween.
/// </summary>
public class TutorialSwipe : MonoBehaviour
{
    [SerializeField]
    internal string TraceTextureName = "hand_trace";
    [SerializeField]
    private bool reverse = false;
    private Transform trasn;
    [SerializeField]
    internal Vector3 m_FromPoint = new Vector3(-200, 0, 0);
    [SerializeField]
    internal Vector3 m_ToPoint = new Vector3(200, 0, 0);

    [SerializeField]private TweenPosition m_TweenPos;
    void Start()
    {
        if (m_TweenPos == null)
            m_TweenPos = GetComponentInChildren<TweenPosition>() as TweenPosition;
        if (m_TweenPos != null)
        {
            if (reverse)
            {
                m_TweenPos.to = m_FromPoint;
                m_TweenPos.from = m_ToPoint;
            }
            else
            {
                m_TweenPos.from = m_FromPoint;
                m_TweenPos.to = m_ToPoint;
            }
        }
    }
    /// <summary>
    /// Load callback: a loaded texture sets the object's scale to its pixel size, so a 64 by 32
    /// texture gives a scale of (64, 32, 1); a null result changes nothing.
    /// </summary>
    void after_load(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
        if (assigned != null)
        {
            Texture2D texture2d = (Texture2D)assigned;
            if (texture2d != null)
            {
                var size = new Vector2(texture2d.width, texture2d.height);
                UpdateSize(size);
            }
        }
    }

    void UpdateSize(Vector2 size)
    {
        trasn.transform.localScale = new Vector3(size.x, size.y, 1);
    }
}

public class TutorItemMove : MonoBehaviour
{
    Vector3 m_From = Vector3.zero;
    Vector3 m_To = Vector3.zero;
    string m_ItemName = string.Empty;
    /// <summary>
    /// Init must run before Start, because Start copies these values into the tween and icon only
    /// once.
    /// </summary>
    internal void Init(Vector3 _from, Vector3 _to, string _name)
    {
        m_From = _from;
        m_To = _to;
        m_ItemName = _name;
    }

    [SerializeField] UITexture m_ico;

    GameObject m_Hand;
    void Start()
    {
        TweenPosition m_TweenPos = GetComponentInChildren<TweenPosition>() as TweenPosition;
        m_TweenPos.to = m_To;
        m_TweenPos.from = m_From;

        m_ico.TextureName = m_ItemName;
        m_Hand = gameObject.transform.FindChild("Hand").gameObject;
    }

    void EnableHand( bool dis)
    {
        m_Hand.SetActiveRecursively(dis);
    }
}

/// <summary>
/// A minigame hint pane with a label and two swipe hands; TUTOR_CANCEL in m_LogID means no progress
/// flag is tied to the pane.
/// </summary>
public class TutorPaneMinigame : MonoBehaviour
{
    [SerializeField]UILabel m_Label;
    [SerializeField]TutorialSwipe m_Swipe;
    [SerializeField]TutorialSwipe m_SwipeLR;
    private int m_LocID = 0;
    private TutorialFlag m_LogID = TutorialFlag.TUTOR_CANCEL;
    private bool isSwipe = false;
    private Vector3 m_From = Vector3.zero;
    private Vector3 m_To = Vector3.zero;
    private System.EventHandler m_EventHandler = null;
    bool inited = false;
    internal void Init(int _locID, TutorialFlag _prg, bool _reverse, System.EventHandler ev, bool isSwipe, Vector3 m_From, Vector3 m_To)
    {
        this.reverse = _reverse;
        m_EventHandler = ev;
        this.isSwipe = isSwipe;
        m_LocID = _locID;
        m_LogID = _prg;
        this.m_From = m_From;
        this.m_To = m_To;
        // If Start has already run, it is run again so the new values take effect.
        if (inited)
            Start();
    }
    bool reverse = false;
    void Start()
    {
        // A pane tied to a flag that is already set is destroyed.
        if (m_LogID != TutorialFlag.TUTOR_CANCEL && !World.Progression.IsFlagClear(m_LogID.ToString()))
            Destroy(gameObject);
        // With no swipe both hands are hidden; reverse shows only m_SwipeLR and otherwise only
        // m_Swipe is shown, and the shown hand gets the from and to points.
        if (!isSwipe)
        {
            m_Swipe.gameObject.SetActiveRecursively(false);
            m_SwipeLR.gameObject.SetActiveRecursively(false);
        }
        else if (reverse)
        {
            m_Swipe.gameObject.SetActiveRecursively(false);
            m_SwipeLR.gameObject.SetActiveRecursively(true);
            m_SwipeLR.m_FromPoint = m_From;
            m_SwipeLR.m_ToPoint = m_To;
        }
        else
        {
            m_Swipe.gameObject.SetActiveRecursively(true);
            m_SwipeLR.gameObject.SetActiveRecursively(false);
            m_Swipe.m_FromPoint = m_From;
            m_Swipe.m_ToPoint = m_To;
        }
        m_Label.text = Locale.GetText(m_LocID);
        inited = true;
    }

    void OnClick()
    {
        // The callback runs first, and then any tied flag is recorded with an end packet queued,
        // so a later Start of a pane with that flag destroys it.
        if (m_EventHandler != null)
            m_EventHandler( null, null);
        if (m_LogID != TutorialFlag.TUTOR_CANCEL)
        {
            World.Progression.AddFlag(m_LogID);
            ServerHandler.QueuePacket(new EndTutorialPacket());
        }

        // The click is passed on to the minigame under the pointer. Each hit with a puzzle 15,
        // puzzle or hidden-objects handler, checked in that order, becomes the current NGUI touch
        // and gets OnPress(true), and the pane then hides itself.
        Ray ray = Camera.mainCamera.ScreenPointToRay( Input.mousePosition);
        RaycastHit[] tmpHits = Physics.RaycastAll(ray, 100000);
        for (int i = 0; i < tmpHits.Length; i++)
        {
            if (tmpHits[i].collider != null && tmpHits[i].collider.gameObject != null)
            {
                GUIPuzzle15ElementHandler puzzle15EH =  tmpHits[i].collider.gameObject.GetComponent<GUIPuzzle15ElementHandler>();
                if (puzzle15EH != null)
                {
                    UICamera.currentTouch.current = UICamera.currentTouch.pressed = puzzle15EH.gameObject;
                    puzzle15EH.gameObject.SendMessage("OnPress", true);
                }
                else 
                {
                    GUIPuzzleElementHandler puzzleEH = tmpHits[i].collider.gameObject.GetComponent<GUIPuzzleElementHandler>();
                    if (puzzleEH != null)
                    {
                        UICamera.currentTouch.current = UICamera.currentTouch.pressed = puzzleEH.gameObject;
                        puzzleEH.gameObject.SendMessage("OnPress", true);
                    }
                    else
                    {
                        GUIHiddenObjectsElementHandler hiddenObjectsEH = tmpHits[i].collider.gameObject.GetComponent<GUIHiddenObjectsElementHandler>();
                        if (hiddenObjectsEH != null)
                        {
                            UICamera.currentTouch.current = UICamera.currentTouch.pressed = hiddenObjectsEH.gameObject;
                            hiddenObjectsEH.gameObject.SendMessage("OnPress", true);
                        }
                    }
                }
            }
        }
        gameObject.SetActiveRecursively(false);
    }
}
#endregion
