/*
 * Counts down the lock on one market item and shows the time left either as a label or as the
 * custom text of a progress bar. The countdown has two phases. While UnblockTime is set, it counts
 * to that time (unlock), then switches to counting to BlockEndTime (sale). When the sale phase
 * ends, it unblocks the slot and clears the item's block. Init can be called before or after
 * Start; m_Initialized decides whether Init rebuilds the display at once. While m_UpdateQuick is
 * false, the text refreshes every 60 seconds in hours:minutes.
 */
using System;
using UnityEngine;

public class MarketItemTimer : MonoBehaviour
{
    public enum EMarketItemTimerType
    {
        label,
        progress,
    }

    public enum ECurrLockState
    {
        unlock,
        sale,
        invalid,
    }

    const float m_TimerUpdate = 1f;
    const float m_TimerUpdateLong = 60f;

    int m_StartTimeStamp = 0;
    int m_EndTimeStamp = 0;
    int m_LockUntil = 0;
    /// <summary>
    /// Starts as invalid until Init picks unlock or sale from the item's UnblockTime.
    /// </summary>
    ECurrLockState fsm = ECurrLockState.invalid;

    float lastUpdate = 0f;
    bool m_UpdateQuick = false;
    DateTime m_EndTime = DateTime.Now;
    UILabel m_Timer;
    UIProgressBarColored m_TimerProgress;
    EMarketItemTimerType m_Type;
    SlotHandler m_Slot;
    MarketSellHandler m_MarketSell;

    bool m_Initialized = false;

    Item m_iTem;
    UITexture m_LockICon;

    int lockUntil
    {
        get
        {
            return m_LockUntil;
        }
        set
        {
            m_LockUntil = value;
        }
    }

    private void InitEndTime()
    {
        // Used when moving to the sale phase, so the end time becomes the block end.
        m_EndTime = Utility.GetDateTimeFromUnixTime((uint)lockUntil);
    }
    internal void Init(Item it, EMarketItemTimerType tp, MarketSellHandler _marketsell, SlotHandler slot)
    {
        m_iTem = it;
        m_EndTimeStamp = it.UnblockTime;
        if (m_EndTimeStamp == 0)
        {
            fsm = ECurrLockState.sale;
        }
        else
        {
            fsm = ECurrLockState.unlock;
        }
        m_Slot = slot;
        m_MarketSell = _marketsell;
        m_Type = tp;
        m_StartTimeStamp = it.StartBlockTime;
        lockUntil = it.BlockEndTime;
        // A zero UnblockTime means no unlock phase, so the countdown runs to the block end
        // instead.
        m_EndTime = Utility.GetDateTimeFromUnixTime((uint)(m_EndTimeStamp == 0 ? lockUntil : m_EndTimeStamp));
        m_UpdateQuick = false;
        if(slot != null && slot.SlotItem != null)
        {
            m_LockICon = slot.SlotItem.overlayTexture;
        }
        // Before Start has run, Initialize is left to Start, which also reads the UI components.
        if (m_Initialized)
        {
            Initialize();
        }
    }

    void Start()
    {
        Initialize();
        m_Initialized = true;
    }
    void Initialize()
    {
        m_Timer = GetComponent<UILabel>();
        m_TimerProgress = GetComponent<UIProgressBarColored>();
        if (m_TimerProgress != null)
        {
            m_TimerProgress._labelStyle = UIProgressBarColored.ELabelStyle.CustomText;
        }
        InitPBar();
        ShowText();
    }
    void InitPBar()
    {
        // Values are whole minutes: with start 1000, end 4600 and server time 1000, MaxValue is
        // 3600/60 = 60 and Value is 60; integer division drops any partial minute.
        int time = m_EndTimeStamp == 0 ? lockUntil : m_EndTimeStamp;
        int targetValue = time - (int)World.GetServerTime();
        int alltargetValue = (m_EndTimeStamp == 0 ? lockUntil - m_StartTimeStamp : m_EndTimeStamp - m_StartTimeStamp);
        m_UpdateQuick = false;

        int divider = m_UpdateQuick ? 1 : 60;

        // The bar is written only for the progress type and only while its slot is selected.
        if (m_TimerProgress != null && m_Type == EMarketItemTimerType.progress && m_Slot.IsSelected)
        {
            m_TimerProgress.MaxValue = alltargetValue / divider;
            m_TimerProgress.Value = targetValue / divider;
        }
    }

    void Update()
    {
        lastUpdate += Time.deltaTime;
        if (lastUpdate > (m_UpdateQuick ? m_TimerUpdate : m_TimerUpdateLong))
        {
            lastUpdate = 0;
            ShowText();
        }
    }
    void ShowText(object sender = null, EventArgs e = null)
    {
        if (this == null) return;
        DateTime curr = Utility.GetDateTimeFromUnixTime((uint)World.GetServerTime());
        TimeSpan diff = m_EndTime - curr;

        // When the unlock phase expires, the timer moves to the sale phase and calls itself once
        // to show the new countdown. If the block end has also passed, that second call takes the
        // else branch and resets the item.
        if (m_EndTime <= curr)
        {
            if (fsm == ECurrLockState.unlock)
            {
                m_EndTimeStamp = 0;
                if (m_iTem != null)
                    m_iTem.UnblockTime = 0;
                fsm = ECurrLockState.sale;
                InitEndTime();
                InitPBar();
                ShowText(sender, e);
                if (m_MarketSell != null)
                {
                    // Lets the sell panel react to the end of the unlock phase.
                    m_MarketSell.SendMessage("OnEndUnlockTime");
                }
            }
            else
            {
                if (m_Slot != null)
                {
                    m_Slot.isBlocked = false;
                }
                if (m_iTem != null) ResetTimer();
            }
            return;
        }

        if (m_Type == EMarketItemTimerType.label)
        {
            if (m_Timer != null)
            {
                m_Timer.text = GetText(diff);
            }
        }
        else
        {
            m_TimerProgress.SetCustomText(GetText(diff));
        }
        InitPBar();
    }

    void OnApplicationPause(bool pause)
    {
        // On resume, time has passed with no Update calls, so the text is refreshed at once.
        if (!pause)
        {
            ShowText();
        }
    }

    /// <summary>
    /// Clears the item's block, removes the lock overlay and re-sends the selected item so the sell
    /// panel shows it unlocked. A label timer then removes itself; a progress timer is kept on its
    /// object.
    /// </summary>
    internal void ResetTimer()
    {
        if (this == null) return;
        m_iTem.IsBlocked = false;
        m_iTem.BlockEndTime = 0;
        if (m_LockICon != null)
        {
            Destroy(m_LockICon.gameObject);
        }
        if (m_MarketSell != null && SlotHandler.selectedSlot != null && SlotHandler.selectedSlot.SlotItem != null)
        {
            m_MarketSell.SendMessage("SelectItem", SlotHandler.selectedSlot.SlotItem);
        }
        if (m_Timer != null)
        {
            m_Timer.text = " ";
        }
        if (m_Type != EMarketItemTimerType.progress)
        {
            Destroy(this);
        }
    }

    string GetText(TimeSpan d)
    {
        if (m_UpdateQuick)
        {
            return d.Minutes.ToString().PadLeft(2, '0') + ":"
                + d.Seconds.ToString().PadLeft(2, '0');
        }
        // Hours come from TotalHours, so 26 h 5 min shows as "26:05" and not "02:05".
        return ((int)d.TotalHours).ToString().PadLeft(2, '0') + ":"
            + d.Minutes.ToString().PadLeft(2, '0');
    }

    void OnDestroy()
    {
        // A timer that is added again runs Start, which sets the flag, before Init rebuilds the
        // display.
        m_Initialized = false;
    }

}
