/*
 * Spawns bubbles at a steady rate. Update accumulates frame time, and once it exceeds
 * 1/CountPerSecond it sets generateNow. Setting generateNow from outside also triggers a spawn on
 * the next frame. Generate builds each bubble at runtime from a child object, a vertical inverted
 * filled sprite, a widget collider and a BubbleElement. It randomises the position within ±width
 * and ±height, the size (12–34) and the rise height, then starts the bubble.
 */
using System;
using UnityEngine;

public class BubbleHandler : MonoBehaviour
{
    public int bubbleCount = 5;
    public float SpawnY;
    public float width = 50f;
    public float height = 20f;
    public int CountPerSecond = 4;
    public UIAtlas mAtlas;
    public bool generateNow;
    public float dTime;

    private void Generate()
    {
        GameObject child = new GameObject("bubble");
        child.transform.parent = this.transform;
        child.transform.localScale = Vector3.one;
        float y = UnityEngine.Random.Range(-this.height, this.height);

        child.transform.localPosition = new Vector3(UnityEngine.Random.Range(-this.width, this.width), y, 0.0f);
         UIFilledSprite uiFilledSprite = child.AddComponent<UIFilledSprite>();
        // Depth is the negated y, so bubbles lower on screen get a higher depth.
        uiFilledSprite.depth = -Mathf.RoundToInt(y);
        uiFilledSprite.fillDirection = UIFilledSprite.FillDirection.Vertical;
        uiFilledSprite.fillAmount = 0.0f;
        uiFilledSprite.invert = true;
        uiFilledSprite.atlas = this.mAtlas;
        // The integer Random.Range excludes its upper bound, so this yields 1 or 2.
        uiFilledSprite.spriteName = "bubble_0" + UnityEngine.Random.Range(1, 3).ToString();
        uiFilledSprite.pivot = UIWidget.Pivot.Top;
        float num = UnityEngine.Random.Range(12f, 34f);
        child.transform.localScale = new Vector3(num, num, 0.0f);
        BoxCollider boxCollider = NGUITools.AddWidgetCollider(child);
        boxCollider.isTrigger = false;
        boxCollider.center = new Vector3(0.0f, -0.5f, -10f);
        BubbleElement bubbleElement = child.AddComponent<BubbleElement>();
        bubbleElement.sprite = uiFilledSprite;
        bubbleElement.size = num;
        bubbleElement.startY = y;
        // On one coin flip the bubble rises half its own size, which makes BubbleElement use the
        // 0.5 s duration. Otherwise it rises 40–119 units.
        bubbleElement.height = UnityEngine.Random.Range(0, 2) == 0 ? num * 0.5f : (float)UnityEngine.Random.Range(40, 120);
        bubbleElement.Go();
    }

    private void Update()
    {
        this.dTime += Time.deltaTime;
        // With CountPerSecond 4, a spawn follows once more than 0.25 s has built up. Resetting to
        // zero drops the overshoot, so the real rate is slightly below the setting.
        if ((double)this.dTime > 1.0 / (double)this.CountPerSecond)
        {
            this.dTime = 0.0f;
            this.generateNow = true;
        }
        if (!this.generateNow)
            return;
        this.generateNow = false;
        this.Generate();
    }
}
