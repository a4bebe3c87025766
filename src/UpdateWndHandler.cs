using UnityEngine;

/// <summary>
/// The building upgrade window of a BuildingScreen; closing it closes the building screen.
/// </summary>
public class UpdateWndHandler : MonoBehaviour
{
	internal object fqi;

	internal string fqj = string.Empty;

	internal string fqk = string.Empty;

	internal BuildingScreen fqp;

	private void OnCloseClick()
	{
		fqp.CloseDlg();
	}

	private void OnGlobalEscapeClick()
	{
		OnCloseClick();
	}
}
