/*
 * Destroys its own GameObject once dragon_timer has under five seconds left, polling the timer
 * service about once per second rather than every frame.
 */
using UnityEngine;

public class RemoveHotspot : MonoBehaviour
{
    float restTime;
    float restTimeReset = 1f;

    // Use this for initialization
    void Start()
    {
        restTime = restTimeReset;
    }

    // Update is called once per frame
    void Update()
    {
        restTime -= Time.deltaTime;
        if (restTime < 0)
        {
            restTime = restTimeReset;
            if (World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.dragon_timer) < 5)
            {
                GameObject.Destroy(gameObject);
            }
        }
    }
}
