/*
 * Tavern screen handler that fetches quests from the server, lets the player page through them and
 * starts the selected one. Start disables the buttons, requests the quests and builds the
 * clickable stranger animation; the reply fills quests, shows the first entry and re-enables the
 * buttons. Prev and Next wrap selectedQuestIndex and redraw through SetContent. Starting checks
 * the quest timer, energy and life, sends the start packet, and on the reply switches to the quest
 * screen and opens the mini-game selector, whose completion re-enables the buttons.
 */
using UnityEngine;
using System.Collections;
using System;
using GUIJalrizo;
using System.Collections.Generic;

public class TavernStrangerHandler : BaseScreenHandler
{
    public UILabel labelName;
    public UILabel labelInfo;
    public UILabel labelReward;

    public Transform[] buttons;

    private SpriteAnimationClip m_SpriteClip;
    private SpriteAnimationClip m_SpriteHeadsClip;
    private AnimationsGUI m_BlizzardTrigger;
    private CharacterInfo m_Character;

    internal int selectedQuestIndex = 0;
    internal List<QuestInfo> quests = new List<QuestInfo>();
    public UIAnimationCollider AnimationsGUI_collider;
    private GUIQuestGameSelectorHandler m_GameSelector;


    protected override void Start()
    {
        base.Start();
        // Buttons stay disabled until the quest list reply arrives.
        EnableButtons(false);

        m_Character = World.GetCharacter();

        RequestQuests();

        // load animation clip
        PrepareAnimationClip();

        // Assigned after PrepareAnimationClip so the collider gets the trigger it created; if the
        // clip file failed to load, the target is null.
        AnimationsGUI_collider.AnimationTarget = m_BlizzardTrigger;
    }

    private void RequestQuests()
    {
        Packet p = new TavernQuestsPacket();
        ServerHandler.QueuePacketWithCallback(p, new EventHandler(RequestQuestsOnComplete));
    }

    private void RequestQuestsOnComplete(object sender, EventArgs e)
    {
        // Unity's overloaded == makes this true once the component is destroyed, so a reply
        // arriving after the screen closed is ignored.
        if (this == null || sender == null)
        {
            return;
        }
        if (sender is ArrayList)
        {
            ArrayList list = (ArrayList)sender;
            if (list == null)
            {
                Packet p = new TavernQuestsPacket();
                ServerHandler.QueuePacketWithCallback(p, new EventHandler(RequestQuestsOnComplete));
                return;
            }
            quests.Clear();
            foreach (object obj in list)
            {
                Dictionary<string, object> qobj = (Dictionary<string, object>)obj;
                
                QuestInfo qi = QuestUtils.ParseQuest(qobj);
                quests.Add(qi);
            }
            selectedQuestIndex = 0;
            SetContent();
        }
        // Buttons are re-enabled for any non-null sender, even one that is not a list.
        EnableButtons(true);
    }

    private void SetContent()
    {
        // An out-of-range index returns without touching the labels; it is only reported when the
        // list is non-empty, so an empty list is silent.
        if (selectedQuestIndex >= quests.Count || selectedQuestIndex < 0)
        {
            if (quests.Count > 0)
            {
                if (World.UseDebugLog)
                {
                    Debug.LogError("Error: SetContent  " + selectedQuestIndex + " " + quests.Count);
                }

                ErrorReporter.SentFormattedMSG("Error: SetContent  " + selectedQuestIndex + " " + quests.Count, "Method: SetContent");
            }
            return;
        }
        
        QuestInfo qi = quests[selectedQuestIndex];

        labelName.text = qi.Name;
        labelInfo.text = qi.Message;
        labelReward.text = qi.GetInfo();

        labelName.transform.parent.GetComponent<UITable>().repositionNow = true;
    }

    private void OnPrevClick()
    {
        // Wraps backward: with 3 quests, index 0 becomes -1 and then 2. With no quests it becomes
        // -1 and SetContent returns quietly.
        if (--selectedQuestIndex < 0)
        {
            selectedQuestIndex = quests.Count-1;
        }

        SetContent();
    }

    private void OnNextClick()
    {
        // Wraps forward: with 3 quests, index 2 becomes 3 and then 0.
        if (++selectedQuestIndex >= quests.Count)
        {
            selectedQuestIndex = 0;
        }

        SetContent();
    }

    private void OnStartClick()
    {
        GUIQusetGameBase.ClearMiniGameStates();

        // check timer
        if (!World.Instance.TimerServiceInstance.CheckTimerBlocking(ETimer.quest_timer, false))
        {
            return;
        }
        if (selectedQuestIndex < 0 || selectedQuestIndex >= quests.Count || quests[selectedQuestIndex] == null)
        {
            ErrorReporter.SentFormattedMSG("StartClick: m_SelectedQuest =" + selectedQuestIndex + " " + quests.Count, StackTraceUtility.ExtractStackTrace());
            return;
        }


        // The quest's MinLevel is compared with the character's current energy; if it is larger,
        // dialog 35 is shown instead.
        if (quests[selectedQuestIndex].MinLevel > m_Character.GetEnergy())
        {
            Dlg.ShowDialogWindowNGUI(35);
            return;
        }

        // Float casts avoid integer division: life 2 of 100 gives 2 percent, under 3, so dialog
        // 126 is shown; 3 of 100 passes. Characters in the tutorial skip this check.
        if (!m_Character.InTutorial && (float)(m_Character.GetLife()) / (float)(m_Character.GetMaxLife()) * 100f < 3f)
        {
            Dlg.ShowDialogWindowNGUI(126);
            return;
        }

        StartQuest();
        // Buttons are disabled here even if StartQuest sent nothing because the quest timer was
        // running.
        EnableButtons(false);
    }

    private void StartQuest()
    {
        if (!World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.quest_timer))
        {
            QuestHandler.canPlayMiniGame = true;
            Packet p = new StartQuestPacket(selectedQuestIndex);
            if (World.UseDebugLog)
            {
                Debug.LogWarning("m_SelectedQuest = " + selectedQuestIndex);
            }
            
            ServerHandler.QueuePacketWithCallback(p, new EventHandler(StartQuestOnComplete));
        }
    }

    private void StartQuestOnComplete(object sender, EventArgs e)
    {
        // check self
        if (this == null)
        {
            return;
        }
        // The quest is taken from the current selection, so the index must not change between
        // sending the packet and this reply.
        World.CurrentQuest = quests[selectedQuestIndex];
        World.AssignScreenSimple(EScreenID.quest);

        // The selector is only created when the quest timer is still not running after the server
        // reply.
        if (!World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.quest_timer))
        {
            World.ToggleTransition(true);
            QuestHandler.canPlayMiniGame = true;

            GameObject go = World.CreateDialog("GUIInterface/MiniGames/GUIQuestGameSelector", ScreenOptions.QuestGameSelector(), false);
            GUIQuestGameSelectorHandler gInfo = go.GetComponent<GUIQuestGameSelectorHandler>();
            gInfo.completionHandler = new EventHandler(StartQuestOnSelectGameClicked);
            gInfo.questInfo = quests[selectedQuestIndex];
            gInfo.selectedQuestIndex = selectedQuestIndex;
            go.transform.localPosition = new Vector3(0, 0, -5);

            // When the current screen has a GameObject, its QuestHandler is handed to the selector
            // and told to parent quest items under the selector's transform.
            if (World.GetCurrentScreenBase().GetScreenGameObject() != null)
            {
                gInfo.questHandler = World.GetCurrentScreenBase().GetScreenGameObject().GetComponent<QuestHandler>();
                gInfo.questHandler.questItemsGUIGroup = go.transform;
            }
        }
    }

    private void StartQuestOnSelectGameClicked(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }

        EnableButtons(true);
    }

    private void EnableButtons(bool isEnable)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<UIButtonColored>().IsEnable = isEnable;
        }
    }

    #region animation

    private void PrepareAnimationClip()
    {
        // If the clip file is missing, no trigger is created and m_BlizzardTrigger stays null.
        m_SpriteClip = SpriteAnimationUtility.LoadClipFromFile("tavern_stranger_clip");

        if (m_SpriteClip == null)
        {
            return;
        }

        m_BlizzardTrigger = new AnimationsGUI(transform);
        m_BlizzardTrigger.Rect = new Rect(0.0f, 0.0f, 100.0f, 100.0f);

        // Scenario setup needs the atlas; when it is not loaded yet, the overload runs later from
        // the clip's Loaded event.
        if (m_SpriteClip.atlas == null)
        {
            m_SpriteClip.Loaded = new EventHandler(PrepareAnimationClip);
        }
        else
        {
            PrepareAnimationClip(null, null);
        }
    }

    private void PrepareAnimationClip(object sender, EventArgs e)
    {
        // body animation scenraio
        SpriteAnimationScenario bodyScenario = new SpriteAnimationScenario(m_SpriteClip);

        // Random.Range with ints excludes the maximum: 3 or 4 rounds here, and each idle loops 1
        // or 2 times.
        int randomCounter = UnityEngine.Random.Range(3, 5);
        SpriteAnimationScenarioStep step;
        SpriteAnimationScenarioStep previousStep = null;
        step = bodyScenario.AddStep("idle", "idle_b", ESpriteAnimationScenarioAction.Play);
        bodyScenario.CurrentStep = step;

        for (int i = 0; i < randomCounter; i++)
        {
            bodyScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(1, 3));
            bodyScenario.AddStep("rat", "rat", ESpriteAnimationScenarioAction.Play);
            previousStep = bodyScenario.AddStep("ale", "ale", ESpriteAnimationScenarioAction.Play); // previous step for PlayAndJump
        }

        // randomCounter is at least 3, so previousStep is the last ale step; switching it to
        // PlayAndJamp loops the scenario back to idle_b.
        previousStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        previousStep.nextStepName = "idle_b";

        // bind step
        m_SpriteClip.scenario = bodyScenario;

        // initialize
        m_BlizzardTrigger.clickEventDown = new EventHandler(StrangerClicked);
        m_BlizzardTrigger.Visible = true;
        m_BlizzardTrigger.SpriteClip = m_SpriteClip;
        m_BlizzardTrigger.Init(transform, new EventHandler(Start_animation));
    }

    private void StrangerClicked(object sender, EventArgs e)
    {
        m_BlizzardTrigger.SpriteClip.scenario.JampToStep("rat");
    }

    private void Start_animation(object sender, EventArgs e)
    {
        m_BlizzardTrigger.Start(0);
    }
    #endregion

    /// <summary>
    /// Tears down the selector if one is held, resets the main camera through ResetCamera2D,
    /// deletes the animation trigger and clears the sprite animation cache.
    /// </summary>
    private void OnDestroy()
    {
        if (m_GameSelector != null)
        {
            Destroy(m_GameSelector.gameObject);
        }
        Camera.mainCamera.SendMessage("ResetCamera2D");

        if (m_BlizzardTrigger != null)
        {
            m_BlizzardTrigger.Delete();
        }

        SpriteAnimationUtility.ClearCache();
    }
}
