using System;
using System.Collections.Generic;
using UnityEngine;

internal partial class TutorialBlockAction : TBaseAction
{
    GameObject m_gui_arrow;
    GameObject m_gui_frame;
    List<ClickArea> m_clickAreas = new List<ClickArea>();
    List<Transform> m_hiddenTransforms;

    /// <summary>
    /// The list is created in Awake, before Init can use it.
    /// </summary>
    private void Awake()
    {
        m_hiddenTransforms = new List<Transform>();
    }

    /// <summary>
    /// Each handler clears its static hook before stopping, so it fires only once.
    /// </summary>
    private void OnSpinClick(object sender, EventArgs e)
    {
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
        m_et = et;

        // With WaitScreen set, the block waits for a quest update instead of showing at once.
        if (et.WaitScreen)
        {
            World.AddQuestUpdatedListener(OnScreenReady);
        }
        else
        {
            ShowBlock();
            StartDone();
        }
    }

    protected override void Stop()
    {
        // Locks are released before listeners are notified, then the quest listener is removed.
        ResetLocks();
        Notify(null, null);
        World.RemoveQuestUpdatedListener(OnScreenReady);
    }

    internal override void ResetLocks()
    {
        Destroy(m_gui_arrow);
        Destroy(m_gui_frame);

        // Re-enables the blockers and puts every click collider back at its stored centre.
        SetBlockersEnabled(true);

        foreach (ClickArea area in m_clickAreas)
        {
            if (area.clickCollider != null)
            {
                area.clickCollider.center = area.position;
            }
        }

        World.GetCurrentScreenBase().OnTutorClose();
    }
}
