using UnityEngine;

/// <summary>
/// Dialog where the player types a friend's invite code; Ok and Back go to the callback.
/// </summary>
public class InviteCodeDialogHandler : MonoBehaviour
{
	public UIInput codeInput;

	internal ButtonResultHandler callback;

	private void OnOkClick()
	{
		callback(this, EButton.Ok);
	}

	private void OnBackClick()
	{
		callback(this, EButton.Back);
	}
}
