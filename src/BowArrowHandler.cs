/*
 * Moves an arrow along a ballistic arc once launched, tilts it to follow its path, and shortens a
 * filled sprite as the arrow passes the target. Launch records the start position, sets the angle
 * and speed, and resets the flight time. Update then places the arrow each frame from closed-form
 * projectile equations relative to that start, compares the result with the previous frame's
 * position to set the tilt, and clips the sprite near the target. Stop freezes it wherever it is.
 */
using System;
using UnityEngine;

public class BowArrowHandler : MonoBehaviour
{
    private float angle;
    private float force;
    public float gravity = 9.8f;
    private float timeFly;
    private bool isLaunch;
    private Vector3 startPos;
    private Vector2 previusPos = Vector2.zero;
    public Transform target;
    public UIFilledSprite sprite;

    private void Start()
    {
    }

    private void Update()
    {
        if (!this.isLaunch)
            return;
        // Flight time runs five times faster than real time, so the same force and gravity give a
        // quicker arc.
        this.timeFly += Time.deltaTime * 5f;
        float f = this.angle * ((float)Math.PI / 180f);
        float x = this.force * Mathf.Cos(f) * this.timeFly;
        // Standard projectile offsets from the start point: x = v·cos(a)·t and y = v·sin(a)·t −
        // g·t²/2, with the angle converted from degrees.
        float y = this.force * Mathf.Sin(f) * this.timeFly - this.gravity * this.timeFly * this.timeFly / 2f;
        Vector3 localPosition = new Vector3(x, y, this.startPos.z);
        Vector3 vector3 = localPosition + this.startPos;
        this.transform.localPosition = vector3;
        // While rising, the tilt is the slope's angle. For example, a step of 1 up and 1 across
        // gives 45°.
        if ((double)vector3.y > (double)this.previusPos.y)
        {
            float num1 = vector3.y - this.previusPos.y;
            float num2 = vector3.x - this.previusPos.x;
            float num3 = Mathf.Atan(num1 / num2) / ((float)Math.PI / 180f);
            Vector3 localEulerAngles = this.transform.localEulerAngles;
            localEulerAngles.z = num3;
            this.transform.localEulerAngles = localEulerAngles;
        }
        else
        {
            float num1 = this.previusPos.y - vector3.y;
            float num2 = vector3.x - this.previusPos.x;
            float num3 = Mathf.Atan(num1 / num2) / ((float)Math.PI / 180f);
            Vector3 localEulerAngles = this.transform.localEulerAngles;
            // While falling, the angle is mirrored below the horizontal. A step of 1 down and 1
            // across gives 360 − 45 = 315°.
            localEulerAngles.z = 360f - num3;
            this.transform.localEulerAngles = localEulerAngles;
        }
        this.previusPos.y = vector3.y;
        this.previusPos.x = vector3.x;
        // The arrow counts as reaching the target once its x is past the target's x minus 6 and
        // its y is within 60 units above or below the target.
        if ((double)this.transform.localPosition.x > (double)this.target.localPosition.x - 6.0 && (double)this.transform.localPosition.y < (double)this.target.localPosition.y + 60.0 && (double)this.transform.localPosition.y > (double)this.target.localPosition.y - 60.0)
        {
            float num = this.transform.localPosition.x - this.target.transform.localPosition.x + 6f;
            // The sprite shrinks by how far the tip has gone in. For example, an arrow 4 units
            // past target.x gives num = 10, and with a sprite x-scale of 20 the fill becomes 0.5.
            this.sprite.fillAmount = 1f - num / this.sprite.transform.localScale.x;
        }
    }

    internal void Launch(float _angle, float _speed)
    {
        // The start position is read in the current parent's space, so any reparenting must happen
        // before this call.
        this.startPos = this.transform.localPosition;
        this.previusPos.y = this.startPos.y;
        this.previusPos.x = this.startPos.x;
        this.angle = _angle;
        this.force = _speed;
        this.isLaunch = true;
        this.timeFly = 0.0f;
    }

    internal void Stop()
    {
        this.isLaunch = false;
    }
}
