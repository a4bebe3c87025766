/*
 * Dialog for setting a new account password. On start it hides the mail section on iPhone and
 * prefills the mail from the saved address, falling back to the Google account name. OK ignores an
 * empty password and rejects non-alphanumeric ones with a notice. Entering the already saved
 * password closes without a request. Any other password is sent in a LoginOrRegisterPacket and the
 * dialog closes at once, while the callback records the change in World and PlayerPrefs.
 */
using UnityEngine;
using System;
public class ChangePasswordHandler : MonoBehaviour {
	
	[SerializeField] UIInput m_input_mail;
	[SerializeField] UIInput m_input_pass;
    [SerializeField] Transform m_PafrentMail;
	
	/// <summary>
	/// Turned on only by SetForcePass; when true, closing via back or re-entering the saved
	/// password still writes the skip flags.
	/// </summary>
	private bool forcePassCh = false;
	
	// Use this for initialization
	void Start () 
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_PafrentMail.gameObject.SetActiveRecursively(false);
        }
        m_input_mail.label.text = World.GetSavedUserMail();
        // A blank or whitespace-only saved mail falls back to the Google account name.
        if (m_input_mail.label.text.Trim() == string.Empty)
            m_input_mail.label.text = World.GetGoogleAccountName();
	}

	private void SetForcePass()
	{
		forcePassCh = true;
	}
	
	private void OnOkClick()
	{
		if (m_input_pass.text == string.Empty)
			return;
		
		if(!World.IsAlphanumericPassword(m_input_pass.text))
		{
			var dlgParams = new WrapWndParams();
            dlgParams.Buttons = new System.Collections.ArrayList { EButton.Ok };
            dlgParams.Message = Locale.GetText(1238);
			dlgParams.IconName = "ib_notice";
			dlgParams.sound = EDialogSound.ui_negative;
			dlgParams.Caption = Locale.GetText(1266);
			dlgParams.WindowId = 100500;
			Dlg.ShowDialogWindowNGUI (dlgParams);
			return;
		}
		
		string hash = World.ComputeMd5Hash(m_input_pass.text);
				
		// The MD5 of the input is compared with the stored hash; a match means no server call.
		if(hash == World.GetSavedPassword())
		{
			if( forcePassCh == true )
			{
				World.SetIsPassChanged(true);
				World.SetIsPassChangeSkipped(true);
				PlayerPrefs.SetInt("SkipPassChanged", 1);
				PlayerPrefs.SetInt("PassChanged", 1);
				PlayerPrefs.Save();
			}

			Destroy(gameObject);
			return;
		}
		
        // Copied into a local so the callback, which may run after the Destroy below, still has
        // the typed text.
        string newPass = m_input_pass.text;
		LoginOrRegisterPacket req = new LoginOrRegisterPacket(m_input_mail.label.text, m_input_pass.text, true);
		
		ServerHandler.QueuePacketWithCallback(req, (sender, e) =>
		{
			// Only a null sender saves the new hash; the answer dialog and flags are written
			// either way.
			if (sender == null)
				World.SaveHashedPassword(newPass);
			ChangePassAnsver(sender, e);
		});

        Destroy(gameObject);
	}
	
    private static void ChangePassAnsver(object sender, EventArgs e)
	{
        Dlg.ShowDialogWindowNGUI(188);
		
        PlayerPrefs.SetInt("PassChanged", 1);
        PlayerPrefs.SetInt("SkipPassChanged", 1);
		World.SetIsPassChangeSkipped(true);
		World.SetIsPassChanged(true);
		PlayerPrefs.Save();
	}
	
	private void OnGlobalBackClick()
	{
		OnBackClick();
	}
	
	private void OnGlobalKeyClick(KeyCode key)
	{
		// Return acts as OK; every other key behaves as back.
		if(key == KeyCode.Return)
			OnOkClick();
		else
			OnBackClick();
	}
	
	private void OnBackClick()
	{
		if(forcePassCh == true)
		{
			World.SetIsPassChangeSkipped(true);
			PlayerPrefs.SetInt("SkipPassChanged", 1);
			PlayerPrefs.Save();
		}
		
		Destroy(gameObject);
	}
}
