using UnityEngine;

/// <summary>
/// Let your object (leble, trigger or hero) listen to simple three events 
/// Player could trigger it with callback "onClick" or "onLeftKey" depends on your platform.
/// @see TriggerOpenURL
/// @see LabelText
/// @see HyperlinkRaycaster
/// </summary>

public interface IHyperlinkCallback {
    /// <summary>
    /// Each callback receives the hyperlink string it concerns.
    /// </summary>
    void onHyperlinkEnter(string hyperlink);        //On mouse is down hyperlink enter event andle
    void onHyperLinkActivated(string hyperlink);    //On mouse up event hyperlink is activated
    void onHyperlinkLeave(string hyperlink);        //Whem mouse pointer moved from hyperlink and is not more in it
}
