using UnityEngine;

/// <summary>
/// Lets the player confirm or change the hero's name; Ok and Back go to the caller's handler.
/// </summary>
public class HeroEditNameHandler : MonoBehaviour
{
	[SerializeField] UIInput m_InputName;

	private ButtonResultHandler m_Result;

	internal void Init(ButtonResultHandler result, string name)
	{
		m_Result = result;
		m_InputName.text = name;
	}

	internal string GetName()
	{
		return m_InputName.text;
	}

	private void OnOkClick()
	{
		m_Result(this, EButton.Ok);
	}

	private void OnBackClick()
	{
		m_Result(this, EButton.Back);
	}
}
