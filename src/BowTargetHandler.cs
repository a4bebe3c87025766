/*
 * Acts as a target that catches the arrow, scores the hit by its vertical distance from the
 * target's centre, and shows the score. It then moves itself to a random spot. A one-second value
 * tween serves as the timer for the label, and when it finishes the bow is reset.
 */
using UnityEngine;

public class BowTargetHandler : MonoBehaviour
{
    public BowHandler bowHandler;
    public Vector2 topLeft = Vector2.zero;
    public Vector2 bottomRight = Vector2.zero;
    public UILabel scoreLabel;

    private void Start()
    {
        this.scoreLabel.enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        BowArrowHandler component = other.transform.GetComponent<BowArrowHandler>();
        // Colliders without a BowArrowHandler are ignored.
        if (!((UnityEngine.Object)component != (UnityEngine.Object)null))
            return;
        component.Stop();
        this.CalckScore(other.transform.localPosition.y);
    }

    private void CalckScore(float posY)
    {
        // Distance bands set the score. For example, a hit 25 units from the centre falls under
        // the ≤32 band and scores 30, and anything beyond 46 scores 10.
        float num1 = Mathf.Abs(this.transform.localPosition.y - posY);
        int num2 = 0;
        if ((double)num1 <= 9.0)
            num2 = 50;
        else if ((double)num1 <= 19.0)
            num2 = 40;
        else if ((double)num1 <= 32.0)
            num2 = 30;
        else if ((double)num1 <= 46.0)
            num2 = 20;
        else
            num2 = 10;
        // The score goes to any CalckScore handler on this object or its ancestors.
        this.SendMessageUpwards("CalckScore", (object)num2);
        TweenValue tweenValue = TweenValue.Begin(this.gameObject, 1f, 10f);
        tweenValue.from = 0.0f;
        tweenValue.to = 10f;
        // The tween's value goes unused here. Only its completion matters, because it calls
        // OnEndTween.
        tweenValue.eventReceiver = this.gameObject;
        tweenValue.callWhenFinished = "OnEndTween";
        Vector3 localPosition = this.scoreLabel.transform.localPosition;
        // The label is placed 5 units above the hit height, relative to the target.
        localPosition.y = posY - this.transform.localPosition.y + 5f;
        this.scoreLabel.transform.localPosition = localPosition;
        this.scoreLabel.text = "+" + num2.ToString();
        this.scoreLabel.enabled = true;
    }

    private void OnEndTween()
    {
        this.bowHandler.Reset();
        this.scoreLabel.enabled = false;
        this.SetRandPosition();
    }

    private void SetRandPosition()
    {
        float x = UnityEngine.Random.Range(this.topLeft.x, this.bottomRight.x);
        // The vertical range runs from bottomRight.y up to topLeft.y, so topLeft is expected to be
        // the higher corner.
        float y = UnityEngine.Random.Range(this.bottomRight.y, this.topLeft.y);
        Vector3 localPosition = this.transform.localPosition;
        localPosition.x = x;
        localPosition.y = y;
        this.transform.localPosition = localPosition;
    }
}
