/*
 * Drives the bow: dragging aims it and sets a draw strength, and releasing fires the arrow. OnDrag
 * rotates the bow toward the touch and writes the clamped touch distance into power1. Update
 * copies power1 into power only when they differ and then redraws the bow scale, the string
 * angles, positions and lengths, and the arrow's pull-back. A release through OnPress, OnMouseExit
 * or OnMouseUp calls LaunchArrow, which hands the bow angle and power to BowArrowHandler and
 * blocks further shots. Shooting stays blocked until Reset, which BowTargetHandler calls after
 * scoring.
 */
using System;
using UnityEngine;

public class BowHandler : MonoBehaviour
{
    /// <summary>
    /// power is the value currently drawn on screen, and power1 is the requested value. Update
    /// syncs the two.
    /// </summary>
    public float power = 10f;
    public UISprite spriteBow;
    public UISprite spriteString1;
    public UISprite spriteString2;
    public float power1 = 10f;
    public float bowScaleMaxX = 20f;
    public float bowScaleMaxY = 10f;
    public float maxAngelString = 40f;
    public Vector3 startScaleBow;
    public Vector3 startPosString1;
    public Vector3 startPosString2;
    private Vector3 arrowStartPos;
    public Transform arrow;
    private bool pressed;
    private Vector2 dragStartPos;
    public MiniGameBowHandler gameHandler;
    private Vector2 dragLastPos;
    /// <summary>
    /// This flag is false from a launch until Reset, and every input handler checks it first.
    /// </summary>
    internal bool canShoot = true;

    /// <summary>
    /// These rest poses are the baseline that UpdatePower offsets from, so they must be captured
    /// before the first redraw.
    /// </summary>
    private void Start()
    {
        this.startScaleBow = this.spriteBow.transform.localScale;
        this.startPosString1 = this.spriteString1.transform.localPosition;
        this.startPosString2 = this.spriteString2.transform.localPosition;
        this.arrowStartPos = this.arrow.localPosition;
    }

    private void UpdatePower()
    {
        Vector3 startScaleBow = this.startScaleBow;
        // The bow widens and flattens linearly with power. For example, power 60 with the defaults
        // gives x + 20/100·50 = +10 and y − 10/100·50 = −5.
        startScaleBow.x += (float)(((double)this.bowScaleMaxX - 0.0) / 100.0 * ((double)this.power - 10.0));
        startScaleBow.y -= (float)(((double)this.bowScaleMaxY - 0.0) / 100.0 * ((double)this.power - 10.0));
        this.spriteBow.transform.localScale = startScaleBow;
        Vector3 euleraAngles = Vector3.zero;
        // The strings open symmetrically. Power 60 with maxAngelString 40 gives −20° for string1
        // and +20° for string2.
        euleraAngles.z = -this.maxAngelString / 100f * (this.power - 10f);
        this.spriteString1.transform.localEulerAngles = euleraAngles;
        euleraAngles.z *= -1f;
        this.spriteString2.transform.localEulerAngles = euleraAngles;
        Vector3 startPosString1 = this.startPosString1;
        // The string ends move by half the bow's change in scale. With the example above, x shifts
        // by −5, string1's y shifts down by 2.5, and string2's y shifts up by 2.5.
        startPosString1.x += (this.startScaleBow.x - startScaleBow.x) * 0.5f;
        startPosString1.y -= (this.startScaleBow.y - startScaleBow.y) * 0.5f;
        this.spriteString1.transform.localPosition = startPosString1;
        Vector3 startPosString2 = this.startPosString2;
        startPosString2.x += (this.startScaleBow.x - startScaleBow.x) * 0.5f;
        startPosString2.y += (this.startScaleBow.y - startScaleBow.y) * 0.5f;
        this.spriteString2.transform.localPosition = startPosString2;
        Vector3 localScale1 = this.spriteString1.transform.localScale;
        Vector3 localScale2 = this.spriteString2.transform.localScale;
        // The string length is the base 82 minus half the vertical shrink, divided by the cosine
        // of the tilt so the slanted string still reaches. For example, (82 − 2.5) / cos 20° ≈
        // 84.6.
        localScale1.y = (float)((82.0 - ((double)this.startScaleBow.y - (double)startScaleBow.y) * 0.5) / (double)Mathf.Cos(euleraAngles.z * ((float)Math.PI / 180f)));
        localScale2.y = localScale1.y;
        this.spriteString1.transform.localScale = localScale1;
        this.spriteString2.transform.localScale = localScale2;
        if (!((UnityEngine.Object)this.arrow != (UnityEngine.Object)null))
            return;
        Vector3 localPosition = this.arrow.localPosition;
        // The arrow is pulled back from x = 80 at power 10 to 80 − 0.72·90 = 15.2 at power 100.
        localPosition.x = (float)(80.0 - 0.720000028610229 * ((double)this.power - 10.0));
        this.arrow.localPosition = localPosition;
    }

    private void Update()
    {
        // This is an exact float comparison, so the redraw happens only on frames where the drag
        // changed power1.
        if ((double)this.power == (double)this.power1)
            return;
        this.power = this.power1;
        this.UpdatePower();
    }

    /// <summary>
    /// A release that follows a recorded press fires the arrow. A new press aims right away by
    /// calling OnDrag.
    /// </summary>
    private void OnPress(bool pressed)
    {
        if (!this.canShoot)
            return;
        this.dragLastPos = UICamera.currentTouch.pos;
        if (!pressed && this.pressed && this.canShoot)
            this.LaunchArrow();
        if (pressed)
        {
            // The flag is set before OnDrag runs because OnDrag returns early unless pressed is
            // true.
            this.pressed = pressed;
            this.OnDrag(Vector2.zero);
        }
        this.pressed = pressed;
    }

    private void OnMouseExit()
    {
        if (!this.pressed || !this.canShoot)
            return;
        this.pressed = false;
        this.LaunchArrow();
    }

    /// <summary>
    /// This fires whenever canShoot is true, whether or not pressed was set.
    /// </summary>
    private void OnMouseUp()
    {
        if (!this.canShoot)
            return;
        this.pressed = false;
        this.LaunchArrow();
    }

    private void LaunchArrow()
    {
        BowArrowHandler component = this.arrow.GetComponent<BowArrowHandler>();
        // Reparenting comes before Launch so the start position the arrow records is in the game
        // handler's local space, not the bow's.
        this.arrow.parent = this.gameHandler.transform;
        component.Launch(this.transform.localEulerAngles.z, this.power * 1.4f);
        this.canShoot = false;
        // Resetting the requested power makes the next Update relax the bow back to its rest pose.
        this.power1 = 10f;
    }

    private void OnDrag(Vector2 delta)
    {
        if (!this.pressed || !this.canShoot)
            return;
        // The touch's world point is divided by a fixed factor before it is compared with the
        // bow's localPosition.
        Vector3 screenPos1 = UICamera.currentCamera.ScreenToWorldPoint((Vector3)UICamera.currentTouch.pos) / 0.004166667f;
        float screenPos2 = Vector2.Angle((Vector2)Vector3.right, (Vector2)(this.transform.localPosition - screenPos1));
        Vector3 localEulerAngles = this.transform.localEulerAngles;
        // Vector2.Angle is unsigned (0–180), so the sign comes from whether the touch is above the
        // bow: a touch above gives a negative z rotation, and one below gives a positive rotation.
        localEulerAngles.z = (double)screenPos1.y > (double)this.transform.localPosition.y ? -screenPos2 : screenPos2;
        this.transform.localEulerAngles = localEulerAngles;
        // The draw strength is the bow-to-touch distance, clamped to the range 10–100.
        this.power1 = Mathf.Clamp((this.transform.localPosition - screenPos1).magnitude, 10f, 100f);
    }

    /// <summary>
    /// Puts the arrow back under the bow at its captured start, refills its sprite, zeroes its tilt
    /// and re-enables shooting.
    /// </summary>
    public void Reset()
    {
        this.arrow.parent = this.transform;
        this.arrow.localPosition = this.arrowStartPos;
        this.arrow.GetComponentInChildren<UIFilledSprite>().fillAmount = 1f;
        Vector3 localEulerAngles = this.arrow.localEulerAngles;
        localEulerAngles.z = 0.0f;
        this.arrow.localEulerAngles = localEulerAngles;
        this.canShoot = true;
    }
}
