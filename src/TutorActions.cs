/*
 * Holds a tutorial action and the arrow it can point with. TTapScreenOrTopEls lets a tap anywhere
 * stop it and lifts the named elements' box colliders to a new z. It disables the UI root and HUD,
 * and on Stop or ResetLocks it restores the colliders and the UI. The arrow it spawns receives
 * UpdateDirection by broadcast, and TutorArrowHandler turns that direction into a tween start
 * point and a rotation.
 */
using UnityEngine;
using System.Collections.Generic;

#region actions

class TTapScreenOrTopEls : TBaseAction
{
    bool initDone;

    GameObject go;
    List<ClickArea> savedColliders;

    public TTapScreenOrTopEls()
    {
    }

    protected override void Init(ElementTutorial et)
    {
        if (World.UseDebugLog)
            Debug.LogError( "---------------------  1");
        // The button message sends OnClickScreen to this same object, so a tap on its collider
        // only sets m_Stop.
        var bt = gameObject.AddComponent<UIButtonMessage>();
        bt.functionName = "OnClickScreen";
        bt.target = transform.gameObject;

        savedColliders = new List<ClickArea>();
        if (et.CallFuncInit != string.Empty)
            World.GetCurrentScreenBase().CallFunc(et.CallFuncInit);

        if (!string.IsNullOrEmpty(et.m_GUIArrowTarget))
        {
            // Only the tutor_bet target changes the arrow's parent, to the tutor_bet object when
            // it is found; any other non-empty target keeps this path and parents the arrow to
            // this action.
            string path = "GUIInterface/GUITutorArrowMerch";
            var offset = Vector3.zero;
            var parent = transform;
            switch (et.m_GUIArrowTarget)
            {
                case "tutor_bet":
                    path = "GUIInterface/GUITutorArrowMerch";
                    var go = GameObject.Find("tutor_bet");
                    if (go != null)
                        parent = go.transform;
                    break;
            }

            if (m_et.m_GUIArrowTarget != string.Empty )
            {
                this.go = World.CreateDialog(path, "Arrow", false);
                this.go.BroadcastMessage("UpdateDirection", m_et.m_ArrowToObject);
                this.go.transform.parent = parent;
                // Scale is reset to one after reparenting, and z is set to -2 while x and y take
                // the offset, which stays zero here.
                this.go.transform.localScale = Vector3.one;
                var tpos = this.go.transform.localPosition;
                tpos.z = -2;
                tpos.x = offset.x;
                tpos.y = offset.y;

                this.go.transform.localPosition = tpos;
            }
        }

        for (int i = 0; i < m_et.m_BringToFrontElementNames.Length; i++)
        {
            GameObject go = GameObject.Find(m_et.m_BringToFrontElementNames[i].name);
            if (go != null)
            {
                var bc = go.transform.GetComponent<BoxCollider>();
                if (bc == null)
                    continue;

                // The original center is saved before z is overwritten so RestoreColliders can restore it.
                // Objects without a BoxCollider are skipped, and a missing object is reported
                // without stopping the loop.
                var pos = bc.center;
                ClickArea bcel = new ClickArea();
                bcel.clickCollider = bc;
                bcel.position = pos;
                savedColliders.Add(bcel);
                pos.z = m_et.m_BringToFrontElementNames[i].ZOrder;
                bc.center = pos;
            }
            else 
            {
                ErrorReporter.SentFormattedMSG( "go=null" + m_et.m_BringToFrontElementNames[i].name, UnityEngine.StackTraceUtility.ExtractStackTrace());
            }
        }

        if (m_et.CallFuncClose == "SetBet")
        {
            // The handler is assigned rather than added, so it replaces any other onBetChanged
            // subscriber until RestoreColliders clears it.
            SlotMashineHandler.onBetChanged = new System.EventHandler(StopCurrentAction);
        }
        // Input is disabled before BringToFront, whose callback after marks the start as done
        // through StartDone.
        disableUI( true);
        BringToFront(et, new System.EventHandler(after));
    }

    void StopCurrentAction(object sender, System.EventArgs e)
    {
        // Runs on a bet change; it stops the action and clears the handler so later bet changes no
        // longer reach it.
        m_Stop = true;
        SlotMashineHandler.onBetChanged = null;
    }
    /// <summary>
    /// The UI root may lack a SetEnable receiver. The HUD call uses the default options and also
    /// passes m_NotDisableElementNames.
    /// </summary>
    void disableUI( bool disable)
    {
        Options ev = new Options();
        ev.enabled = !disable;
        World.GetUiRootObject().SendMessage("SetEnable", ev, SendMessageOptions.DontRequireReceiver);

        //disable hud

        GameObject hud = GameObject.Find(ScreenOptions.HudRootName());
        if (hud != null)
        {
            Options ev2 = new Options();
            ev2.enabled = !disable;
            ev2.items = m_et.m_NotDisableElementNames;
            hud.SendMessage("SetEnable", ev2);
        }
    }

    void after(object sender, System.EventArgs e)
    {
        StartDone();
    }

    void OnDestroy()
    {
        Destroy( go);
    }

    void OnClickScreen()
    {
        m_Stop = true;
    }

    #region Implementation of TBaseAction
    protected override void Stop()
    {
        // Input and colliders are restored before the close function runs, and Notify then reports
        // the action as finished.
        disableUI( false);
        RestoreColliders();
        if (m_et.CallFuncClose != string.Empty)
            World.GetCurrentScreenBase().CallFunc(m_et.CallFuncClose);
        Notify(null, null);
    }
    void RestoreColliders()
    {
        SlotMashineHandler.onBetChanged = null;
        foreach (var el in savedColliders)
        {
            if (el.clickCollider != null)
            {
                el.clickCollider.center = el.position;
            }
        }
    }
    #endregion

    /// <summary>
    /// Used for a forced reset: it only sets the stop flag and undoes the collider and UI changes,
    /// without running the close function or Notify.
    /// </summary>
    internal override void ResetLocks()
    {
        m_Stop = true;
        RestoreColliders();
        disableUI( false);
    }
}

/// <summary>
/// Values 0 to 7 are used as indices into TutorArrowHandler.m_Points, so the order here must match
/// the order of those points; invalid means no direction.
/// </summary>
public enum EArrowTutorialType
    {
        invalid = -1,
        left_top = 0,
        top,
        right_top,
        left,
        right,
        left_bottom,
        bottom,
        right_bottom,
    }

public class TutorArrowHandler : MonoBehaviour
{
    /// <summary>
    /// Last direction applied; Update compares it with m_Direction, so a change made straight to
    /// the field is picked up on the next frame.
    /// </summary>
    EArrowTutorialType m_tmpDirection = EArrowTutorialType.invalid;
    public EArrowTutorialType m_Direction = EArrowTutorialType.invalid;
    [SerializeField]Transform[] m_Points;
    [SerializeField]Transform arrow;

    void Start()
    {
        m_tmpDirection = m_Direction;
    }

    void updateTexture()
    {
        if( m_Direction == EArrowTutorialType.invalid)
        {
            return;
        }
        TweenTransform tpos = (TweenTransform)arrow.GetComponent<TweenTransform>();
        // The tween starts from the point for the direction, so m_Points needs one entry per enum
        // value; right_bottom, value 7, uses m_Points[7] and a z rotation of 140 degrees.
        tpos.from = m_Points[(int)m_Direction];
        var rot = GetRotation();
        var trans = gameObject.GetComponentInChildren<UITexture>().transform;
        trans.rotation = Quaternion.Euler( rot);
    }

    /// <summary>
    /// Called through BroadcastMessage when the arrow is created; it applies the direction at once
    /// rather than waiting for Update.
    /// </summary>
    void UpdateDirection( EArrowTutorialType dir)
    {
        m_Direction = dir;
        updateTexture();
    }

    /// <summary>
    /// Maps each direction to a z angle in degrees for the arrow texture; left and invalid both
    /// give 0.
    /// </summary>
    Vector3 GetRotation()
    {
        switch (m_Direction) 
        {
            case EArrowTutorialType.bottom:
                return new Vector3( 0, 0, 90f);    
    
            case EArrowTutorialType.left:
                return new Vector3( 0, 0, 0f);    
            case EArrowTutorialType.left_bottom:
                return new Vector3( 0, 0, 45f);    
            case EArrowTutorialType.left_top:
                return new Vector3( 0, 0, -45f);    
            case EArrowTutorialType.right:
                return new Vector3( 0, 0, -180);
            case EArrowTutorialType.right_bottom:
                return new Vector3( 0, 0, 140f);    
            case EArrowTutorialType.right_top:
                return new Vector3( 0, 0, -130f);
            case EArrowTutorialType.top:
                return new Vector3( 0, 0, 270f);    
            default: 
                return new Vector3( 0, 0, 0);
        }
    }

    void Update()
    {
        if( m_tmpDirection != m_Direction)
        {
            m_tmpDirection = m_Direction;
            updateTexture();
        }
    }
}
#endregion
