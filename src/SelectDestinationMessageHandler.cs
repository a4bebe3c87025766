/*
 * Two-choice dialog: Start copies the names to the labels. Each click records 1 or 2 in selected,
 * sends functionName to evenReciever with this component as the argument, then destroys the
 * dialog.
 */
using UnityEngine;

public class SelectDestinationMessageHandler : MonoBehaviour
{
    public UILabel label1;
    public UILabel label2;
    
    public string name1;
    public string name2;
    public int id1;
    public int id2;
    public int selected;
    
    public Transform evenReciever;
    public string functionName;

    #region Messages

    private void Start()
    {
        label1.text = name1;
        label2.text = name2;
    }

    private void OnClick1()
    {
        if (evenReciever != null && !string.IsNullOrEmpty(functionName))
        {
            selected = 1;
            evenReciever.SendMessage(functionName, this);
        }
        // The dialog closes even when no receiver or function name is set.
        OnBackClick();
    }
    
    private void OnClick2()
    {
        if (evenReciever != null && !string.IsNullOrEmpty(functionName))
        {
            selected = 2;
            evenReciever.SendMessage(functionName, this);
        }
        OnBackClick();
    }

    private void OnBackClick()
    {
        GameObject.Destroy(gameObject);
    }
    #endregion

}
