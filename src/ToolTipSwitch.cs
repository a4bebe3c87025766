/*
 * On wake, shows or hides the object by the global tooltip setting, then tints its child label if
 * one exists.
 */
using UnityEngine;

public class ToolTipSwitch : MonoBehaviour 
{
	void Awake () 
	{
        gameObject.SetActiveRecursively(World.TooltipsEnabled);
        UILabel label = gameObject.GetComponentInChildren<UILabel>();
	    if(label!=null)
        label.color = new Color(0, 0, 0.08235294f);
	}
}
