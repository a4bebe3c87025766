using System;
using UnityEngine;

/// <summary>
/// Timer handler class.
/// </summary>
public class TimerHandler : MonoBehaviour
{
    // icon
    public UISprite icon;

    // label
    public UILabel label;

    // type
    public  ETimer timerType;
    // init time in unix format 
    public int leftTime;

    public bool SynchByServer = true;

    // end of countdown
    private DateTime m_EndTime;

    public TimersHandler timersHandler;
 
    
    /// <summary>
    /// Initialize timer.
    /// </summary>
    internal void Init()
    {
        // leftTime is read as the unix time at which the countdown ends, not as a duration.
        m_EndTime = Utility.GetDateTimeFromUnixTime((uint)leftTime);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        switch (timerType)
        {
            case ETimer.boost:
                {
                    DateTime now = Utility.GetDateTimeFromUnixTime((uint)World.GetServerTime());
                    TimeSpan delta = m_EndTime - now;

                    // Uses total hours, so a span over a day shows as, for example, 26:05:00.
                    // After the end time the components become negative.
                    label.text = ((int)delta.TotalHours).ToString().PadLeft(2, '0') + ":" +
                    delta.Minutes.ToString().PadLeft(2, '0') + ":" +
                    delta.Seconds.ToString().PadLeft(2, '0');

                    // Removed once the end time has passed.
                    if (m_EndTime < now && timersHandler != null)
                    {
                        timersHandler.RemoveTimer(this);
                    }
                }
                break;
            case ETimer.timetime:
                {
                    // Shows the device's local clock, not server time.
                    label.text = DateTime.Now.ToString("HH:mm:ss");
                }
                break;
            default:
                {
                    // The label updates while the timer of this type runs; once it
                    // stops, the timer is removed.
                    if (World.Instance.TimerServiceInstance.IsTimerRunning(timerType))
                    {
                        label.text = World.Instance.TimerServiceInstance.GetRemainingTimeText(timerType);
                    }
                    else
                    {
                        if (timersHandler != null)
                        {
                            timersHandler.RemoveTimer(this);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// OnClick this instance.
    /// </summary>
    private void OnClick()
    {
        // Asks this object and its ancestors to destroy their timers.
        transform.SendMessageUpwards("DestroyTimers");
    }
}
