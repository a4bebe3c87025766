/*
 * Shifts a UI element's local position once, on Awake, to keep it at a screen edge. A root height
 * other than 480 moves it vertically by half the difference; at 480 it moves horizontally.
 */
using UnityEngine;

public class GUIAnchor : MonoBehaviour
{
    public EGUIAnchorHirizontal horizontalAnchor;

    public EGUIAnchorVertical verticalAnchor;

    private void Awake()
    {
        Vector3 mLocalPosition = base.transform.localPosition;
        if (World.UiRoot.manualHeight != 480f)
        {
            if (this.verticalAnchor == EGUIAnchorVertical.bottom)
            {
                mLocalPosition.y += (480f - World.UiRoot.manualHeight) / 2f;
            }
            if (this.verticalAnchor == EGUIAnchorVertical.top)
            {
                mLocalPosition.y -= (480f - World.UiRoot.manualHeight) / 2f;
            }
        }
        else
        {
            if (this.horizontalAnchor == EGUIAnchorHirizontal.left)
            {
                // E.g. Screen.height 960 gives (800 − 400) / 2 = 200 units.
                mLocalPosition.x += (800f - 480f / (float)Screen.height * 800f) / 2f;
            }
            if (this.horizontalAnchor == EGUIAnchorHirizontal.right)
            {
                mLocalPosition.x -= (800f - 480f / (float)Screen.height * 800f) / 2f;
            }
        }
        base.transform.localPosition = mLocalPosition;
        return;
    }
}
