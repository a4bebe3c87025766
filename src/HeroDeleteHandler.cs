using UnityEngine;

/// <summary>
/// Asks for the password before the hero is deleted; Ok and Back go to the caller's handler,
/// which may show an error here.
/// </summary>
public class HeroDeleteHandler : MonoBehaviour
{
	[SerializeField] UIInput m_InputPassword;
	[SerializeField] UILabel m_Error;

	private ButtonResultHandler m_Result;

	internal void Init(ButtonResultHandler result, string password)
	{
		m_Result = result;
		m_InputPassword.text = password;
		m_Error.text = string.Empty;
	}

	internal string GetPassword()
	{
		return m_InputPassword.text;
	}

	internal void ShowError(string text)
	{
		m_Error.text = text;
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
