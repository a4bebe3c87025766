/*
 * Represents a single bubble that rises, fills in, and then pops. Go tweens it up by height from
 * startY. While it rises, Update reveals the filled sprite in proportion to the distance risen, up
 * to size. When the tween ends or the bubble is pressed, the bubble swaps its sprite, runs a short
 * colour tween and destroys itself.
 */
using UnityEngine;

public class BubbleElement : MonoBehaviour
{
    public UIFilledSprite sprite;
    public float size;
    public float height;
    public float startY;
    public bool isActive;

    public BubbleElement()
    {
        this.size = 10f;
        this.height = 10f;
    }

    public void Go()
    {
        this.isActive = true;
        Vector3 localPosition = base.transform.localPosition;
        localPosition.y = this.startY + this.height;
        double height = (double)this.height;
        float size = this.size;
        // Taller rises take longer. For example, height 80 with size 20 lasts 3·80/120 = 2 s,
        // while a rise shorter than size lasts 0.5 s.
        double num2 = height >= (double)size ? 3.0 * (double)this.height / 120.0 : 0.5;
        TweenPosition tweenPosition = TweenPosition.Begin(base.gameObject, (float)num2, localPosition);
        tweenPosition.eventReceiver = base.gameObject;
        tweenPosition.callWhenFinished = "OnBubbleEnd";
    }

    private void Update()
    {
        if (!this.isActive)
            return;
        if ((double)base.transform.localPosition.y - (double)this.startY < (double)this.size)
        {
            // For example, a bubble that has risen 5 units with size 20 shows a quarter of its
            // sprite.
            this.sprite.fillAmount = (base.transform.localPosition.y - this.startY) / this.size;
        }
        else
        {
            // Once past size, the fill is forced to 1 once, and every later frame returns here.
            if (!((double)this.sprite.fillAmount < 1.0))
                return;
            this.sprite.fillAmount = 1f;
        }
    }

    private void OnBubbleEnd()
    {
        this.sprite.spriteName = "bubble_03";
        TweenColor tweenColor = TweenColor.Begin(base.gameObject, 0.05f, new Color(1f, 1f, 1f, 0.9f));
        tweenColor.eventReceiver = base.gameObject;
        tweenColor.callWhenFinished = "OnBubbleEnd1";
    }

    private void OnBubbleEnd1()
    {
        UnityEngine.Object.Destroy((UnityEngine.Object)base.gameObject);
    }

    private void OnPress(bool pressed)
    {
        if (!pressed)
            return;
        // A press pops the bubble the same way as a finished rise.
        this.OnBubbleEnd();
    }
}
