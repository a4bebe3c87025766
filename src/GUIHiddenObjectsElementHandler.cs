/*
 * Handles one hidden object: a press reports the find to GUIHiddenObjectsHandler, then a 1.5 s
 * tween grows, spins and fades the object before it destroys itself.
 */
using System;
using UnityEngine;

public class GUIHiddenObjectsElementHandler : MonoBehaviour
{
    internal UITexture hiddenTexture;
    internal GUIHiddenObjectsHandler objectsHandler;
    internal int objectIndex;
    private bool isActivated = false;
    private Vector2 baseScale = Vector2.one;
    private Vector3 pos = Vector3.zero;
    private float angle = 180;
    private void OnPress(bool pressed)
    {
        // Presses are ignored while the handler reports an error, or once this object has been
        // found.
        if (GUIHiddenObjectsHandler.isError) return;
        if (isActivated) return;
        if (pressed)
        {
            // baseScale still holds its initial (1, 1) here, since it is only overwritten below.
            objectsHandler.CheckTouch(new Vector3(400f + this.hiddenTexture.transform.localPosition.x + this.baseScale.x / 2f, 240f - (this.hiddenTexture.transform.localPosition.y - this.baseScale.y / 2f)));
            this.objectsHandler.Find(this.objectIndex);
            World.PlayFx("mg_hog_found");
            this.hiddenTexture.alpha = 1f;
            this.baseScale.x = this.hiddenTexture.transform.localScale.x;
            this.baseScale.y = this.hiddenTexture.transform.localScale.y;
            pos = this.transform.localPosition;
            this.hiddenTexture.pivot = UIWidget.Pivot.Center;
            this.transform.localPosition = new Vector3(pos.x + (this.baseScale.x / 2f), pos.y - (this.baseScale.y / 2f));
            this.isActivated = true;
            TweenValue tw = TweenValue.Begin(this.gameObject, 1.5f, 1f);
            tw.target = this.transform;
            // Range(0, 10) returns 0 to 9, so the spin is positive only for 6 to 9, which is 40%
            // of presses.
            angle *= UnityEngine.Random.Range(0, 10) > 5 ? 1 : -1;
            tw.eventReceiver = this.gameObject;
            tw.callWhenFinished = "OnScaleFinish";
        }
    }

    /// <summary>
    /// Scales by 1 + val and rotates by angle * val; from val 0.5 on, alpha falls as 1.5 - val. For
    /// example, val 0.75 gives 1.75 times the size and alpha 0.75.
    /// </summary>
    void SetValue(float val)
    {
        this.transform.localScale = new Vector3(this.baseScale.x * (1f + val), this.baseScale.y * (1f + val), 1f);
        TransformTools.LocalRotateZ(this.transform, this.angle * val);
        if (val >= 0.5f) this.hiddenTexture.alpha = 1.5f - val;
    }
    void OnScaleFinish()
    {
        this.objectsHandler.RefreshLabelWords();
        Resources.UnloadAsset(this.hiddenTexture.material.mainTexture);
        Destroy(this.hiddenTexture.material);
        Destroy(this.gameObject);
    }
}
