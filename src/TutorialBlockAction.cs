/*
 * Runs a tutorial step that marks one element with an arrow, pulls chosen colliders to new depths
 * and deactivates chosen scene objects. It ends when the player spins the slot machine, presses a
 * skill button, or clicks a merchant tab or back. When the step waits for its screen, ShowBlock
 * and StartDone run from the screen-ready callback instead of from Init. ResetLocks destroys the
 * arrow, reactivates the objects, restores each collider's saved center and calls OnTutorClose on
 * the current screen. Stop runs ResetLocks, notifies listeners and drops the screen-ready
 * listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal partial class TutorialBlockAction : TBaseAction
{
    GameObject m_gui_arrow;
    GameObject m_gui_frame;
    /// <summary>
    /// Each entry pairs a collider with its center from before ShowBlock moved it, so that
    /// ResetLocks can put it back.
    /// </summary>
    List<ClickArea> m_clickAreas = new List<ClickArea>();
    /// <summary>
    /// Scene objects that ShowBlock deactivates and ResetLocks reactivates.
    /// </summary>
    List<Transform> m_hiddenTransforms;

    private void Awake()
    {
        m_hiddenTransforms = new List<Transform>();
    }

    private void OnSpinClick(object sender, EventArgs e)
    {
        // Each handler clears its own static hook before ending the step, so it does not stay
        // attached to that hook.
        SlotMashineHandler.onSpinStarted = null;
        m_Stop = true;
    }

    private void OnBtnSkill(object sender, EventArgs e)
    {
        SkillsUpdateHandler.OnSkillButton = null;
        m_Stop = true;
    }

    private void OnTabClick(object sender, EventArgs e)
    {
        MerchantHandler.OnTabClick = null;
        m_Stop = true;
    }

    private void OnBackClick(object sender, EventArgs e)
    {
        MerchantHandler.m_OnBack = null;
        m_Stop = true;
    }

    protected override void Init(ElementTutorial et)
    {
        // Stored here before either path reads m_et.
        m_et = et;

        if (et.WaitScreen)
        {
            World.AddScreenReadyListener(OnScreenReady);
        }
        else
        {
            ShowBlock();
            StartDone();
        }
    }

    protected override void Stop()
    {
        ResetLocks();
        Notify(null, null);
        // Removes the listener in case the step stopped before its screen became ready.
        World.RemoveScreenReadyListener(OnScreenReady);
    }

    internal override void ResetLocks()
    {
        Destroy(m_gui_arrow);
        Destroy(m_gui_frame);

        SetBlockersEnabled(true);

        foreach (ClickArea area in m_clickAreas)
        {
            if (area.clickCollider != null)
            {
                // Only the saved centers are restored: a collider moved from z 5 to ZOrder -10
                // gets z 5 back.
                area.clickCollider.center = area.position;
            }
        }

        World.GetCurrentScreenBase().OnTutorClose();
    }

    /// <summary>
    /// With WaitScreen set the block is shown once the step's screen is current.
    /// </summary>
    private void OnScreenReady(object sender, EventArgs e)
    {
        // Ready events for other screens are ignored, and the listener stays registered.
        if (World.GetCurrentScreen() != m_et.m_ScreenID)
        {
            return;
        }
        World.RemoveScreenReadyListener(OnScreenReady);
        ShowBlock();
        StartDone();
    }

    /// <summary>
    /// Puts an arrow on the element to click, pulls the listed colliders to their z, hides the
    /// listed scene objects and waits for one of the clicks the tutorial listens to.
    /// </summary>
    private void ShowBlock()
    {
        if (m_et.m_GUIArrowTarget != string.Empty)
        {
            GameObject target = GameObject.Find(m_et.m_GUIArrowTarget);
            if (target != null)
            {
                m_gui_arrow = World.CreateDialog("GUIInterface/GUITutorArrowMerch", "Arrow", false);
                m_gui_arrow.BroadcastMessage("UpdateDirection", m_et.m_ArrowToObject);
                m_gui_arrow.transform.parent = target.transform;
                m_gui_arrow.transform.localScale = Vector3.one;
                // The arrow sits at the target's origin, at local depth -2.
                m_gui_arrow.transform.localPosition = new Vector3(0f, 0f, -2f);
            }
        }
        if (m_et.m_BringToFrontElementNames != null)
        {
            foreach (BringFrontElement element in m_et.m_BringToFrontElementNames)
            {
                GameObject go = GameObject.Find(element.name);
                BoxCollider bc = (go != null) ? go.GetComponent<BoxCollider>() : null;
                if (bc != null)
                {
                    ClickArea area = new ClickArea();
                    area.clickCollider = bc;
                    area.position = bc.center;
                    m_clickAreas.Add(area);
                    Vector3 pos = bc.center;
                    pos.z = element.ZOrder;
                    // Only the z of the center changes: center (4, 2, 5) with ZOrder -10 becomes
                    // (4, 2, -10).
                    bc.center = pos;
                }
            }
        }
        if (m_et.m_HidenElementNames != null)
        {
            // Elements of the in-game GUI tree are hidden by TBaseAction; these are scene objects.
            foreach (HideElement element in m_et.m_HidenElementNames)
            {
                GameObject go = GameObject.Find(element.name);
                if (element.m_Placement != UiLayer.gui_screeans && go != null)
                {
                    m_hiddenTransforms.Add(go.transform);
                }
            }
        }
        SetBlockersEnabled(false);
        // Plain assignment replaces any handler already on these static hooks.
        SlotMashineHandler.onSpinStarted = new EventHandler(OnSpinClick);
        SkillsUpdateHandler.OnSkillButton = new EventHandler(OnBtnSkill);
        MerchantHandler.OnTabClick = new EventHandler(OnTabClick);
        MerchantHandler.m_OnBack = new EventHandler(OnBackClick);
    }

    private void SetBlockersEnabled(bool enabled)
    {
        foreach (Transform t in m_hiddenTransforms)
        {
            if (t != null)
            {
                // Null entries are skipped, which covers objects destroyed while hidden.
                t.gameObject.SetActiveRecursively(enabled);
            }
        }
    }
}
