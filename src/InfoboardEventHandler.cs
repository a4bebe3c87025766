/*
 * Holds one board row's widgets and the parameters that click handlers read back from the row.
 * OnLabelCalc stretches the row's background and collider to fit a label's height.
 */
using UnityEngine;

public class InfoboardEventHandler : MonoBehaviour
{
    #region Public Properties / References

    public UISprite icon;
    public UISlicedSprite bgSprite;
    public UILabel dateLabel;
    public UILabel shortLabel;
    public UILabel longLabel;
    public UILabel labelButton;
    public string strParam = string.Empty;
    public string strParam2 = string.Empty;
    public int intParam = -1;
    public int LocationID;
    public bool isFriends;
    public Transform infoButton;

    #endregion

    /// <summary>
    /// Only grows, never shrinks: the needed height is relativeSize.y times the label's y scale,
    /// e.g. 3 × 20 = 60, which replaces a background of 46 and resizes the collider to match.
    /// </summary>
    private void OnLabelCalc(UILabel lbl)
    {
        float deltaHeight = lbl.relativeSize.y*lbl.transform.localScale.y;
        if (bgSprite.transform.localScale.y < deltaHeight)
        {
            TransformTools.LocalScaleY(bgSprite.transform, deltaHeight);

            BoxCollider coll = transform.GetComponent<BoxCollider>();
            if (coll != null)
            {
                Vector3 size = coll.size;
                size.y = deltaHeight;
                coll.size = size;
            }
        }

    }
}
