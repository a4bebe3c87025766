/*
 * Holds the id, icon and label of one help-grid row, read by GUIHelpHandler.
 */
using UnityEngine;

public class GUIHelpItemHandler : MonoBehaviour
{
    public int helpID;
    public UITexture icon;
    public UILabel label;
}
