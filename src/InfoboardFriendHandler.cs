/*
 * Holds a friend row's widgets, its id as text, and whether the friendship is confirmed.
 */
using UnityEngine;

public class InfoboardFriendHandler : MonoBehaviour
{
    #region Public Properties / References

    public UITexture avatar;
    public UISprite bg;
    public UISprite MsgSprite;
    public UILabel nameLabel;
    public UILabel descrLabel;
    public string id = "0";
    public bool isConfirmed = true;

    #endregion
}
