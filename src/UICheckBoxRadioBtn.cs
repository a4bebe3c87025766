using UnityEngine;

/// <summary>
/// A radio button of the UIRadioButtonRoot above it, carrying a Tag. Checking it unchecks the
/// others of that root; a click checks it and sends functionName(this button) to eventReceiver
/// (its own object when not set).
/// </summary>
public class UICheckBoxRadioBtn : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public object Tag;

	[SerializeField] private bool m_Checked = false;

	public bool isChecked
	{
		get
		{
			return m_Checked;
		}
		set
		{
			UIRadioButtonRoot root = NGUITools.FindInParents<UIRadioButtonRoot>(gameObject);
			if (value && root != null)
			{
				foreach (UICheckBoxRadioBtn btn in root.GetComponentsInChildren<UICheckBoxRadioBtn>(true))
					btn.m_Checked = false;
			}
			m_Checked = value;
		}
	}

	void OnClick()
	{
		if (!enabled)
			return;
		isChecked = true;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		receiver.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
	}
}
