using UnityEngine;

/// <summary>
/// Holds a group of radio buttons (UICheckBoxRadioBtn) anywhere below it; at most one is checked.
/// </summary>
public class UIRadioButtonRoot : MonoBehaviour
{
	public UICheckBoxRadioBtn GetChecked()
	{
		foreach (UICheckBoxRadioBtn btn in GetComponentsInChildren<UICheckBoxRadioBtn>(true))
		{
			if (btn.isChecked)
				return btn;
		}
		return null;
	}
}
