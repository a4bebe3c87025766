/*
 * Shows a message in the child label for four seconds, counted down in Update; when the time runs
 * out it clears the exit request and deactivates the object.
 */
using UnityEngine;

public class TooltipHandler : MonoBehaviour
{
	private void ShowMessage (string str)
    {
		UILabel label = gameObject.GetComponentInChildren<UILabel>();
	    label.text = str;
	    Shown = true;
	    ShowTime = MaxShowTime;
	}

    private void Start()
    {

    }

    private const float MaxShowTime = 4;
    private float ShowTime;
    private bool Shown;

	void Update () {
		if (!Shown)
            return;
        if (ShowTime > 0)
        {
            ShowTime -= Time.deltaTime;
        }
	    else
	    {
	        Shown = false;
	        World.Instance.SetExitRequested(false);
            gameObject.SetActiveRecursively(false);
	    }
	}
}
