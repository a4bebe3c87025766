/*
 * Holds one rating row's labels and the numeric player id used by the board's click handlers.
 */
using UnityEngine;

public class InfoboardRatingHandler : MonoBehaviour
{
    #region Public Properties / References

    public UILabel positionLabel;
    public UILabel nameLabel;
    public UILabel pointsLabel;
    public int id;

    #endregion
}
