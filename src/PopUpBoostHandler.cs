/*
 * On click, closes any boost popup under the UI root and opens a new one that shows this item's
 * description.
 */
using UnityEngine;

public class PopUpBoostHandler : MonoBehaviour
{
	internal Item item;

    private Transform popup;
    
    private void OnClick()
    {
        World.GetUiRootObject().BroadcastMessage("DestroyBoostPopUp");
        
        GameObject popup = new GameObject("popup");
        popup.transform.parent = transform;
        popup.transform.localPosition = transform.localPosition;
        popup.transform.localScale = Vector3.one;
        
        SlotMashinePopup script = popup.AddComponent<SlotMashinePopup>();
        // Every "feb7b5" in the description text is replaced with "000000" before the popup shows
        // it.
        script.Init(item.BuildDescriptionDefault(false, false, false).name.Replace("feb7b5", "000000"), 50.0f);
        
        this.popup = popup.transform;
    }
    
    private void DestroyBoostPopUp()
    {
        if (popup != null)
        {
            Destroy(popup.gameObject);
        }
    }
    
}
