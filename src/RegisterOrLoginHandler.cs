/*
 * Drives a combined register and login window: it switches between the two tabs, validates the
 * mail and password fields, and sends register, login or password-reset packets through
 * ServerHandler. Start picks the first tab from m_StartReg, which Init can set before Start runs.
 * Update revalidates the fields about every two seconds and refreshes the message labels. Clicks
 * disable the controls through SetInteractable and queue a packet. On an error reply OnDoReg
 * re-enables them. On success, OnDoReg saves the credentials and sends a login whose reply goes to
 * OnInitDone, while OnDoLogin saves them and forwards its reply there directly.
 */
using UnityEngine;
using System.Collections;

public class RegisterOrLoginHandler : MonoBehaviour
{
    /// <summary>
    /// Seconds of summed frame time between field checks in Update; a check runs on the first frame
    /// where m_TimeToCheck exceeds it.
    /// </summary>
    const float TIMEOUT_REQUEST_ANSWER = 2f;
    [SerializeField]
    UIButtonColored m_BtnDone;
    [SerializeField]
    UIButtonColored m_BtnForgot;
    [SerializeField]
    UIButtonColored m_BtnOk;
    [SerializeField]
    UIInput m_InputMail;
    [SerializeField]
    UIInput m_InputPass;
    [SerializeField]
    UILabel m_HeaderWnd;
    [SerializeField]
    UILabel m_Header;
    [SerializeField]
    UILabel m_Pass;
    [SerializeField]
    UILabel m_Mail;
    [SerializeField]
    UILabel m_Required;
    [SerializeField]
    UITabButton m_RegTab;
    [SerializeField]
    UITabButton m_LoginTab;
    [SerializeField]
    UITexture m_Green;
    [SerializeField]
    UITexture m_Red;
#pragma warning disable 414
    /// <summary>
    /// Holds the value from the last SetInteractable call and is read through IsInputEnabled.
    /// </summary>
    bool m_IsEnable = true;
#pragma warning restore 414
	/// <summary>
	/// Adds up Time.deltaTime until it passes TIMEOUT_REQUEST_ANSWER, then goes back to zero when
	/// Update runs a check.
	/// </summary>
	float m_TimeToCheck = 0;
    /// <summary>
    /// 0 is the register tab and 1 the login tab; CheckMailAccount acts only on 0.
    /// </summary>
    int m_CurrentTab = 0;
    /// <summary>
    /// Receives the final result: OnDoLogin forwards its reply here, and OnDoReg passes it as the
    /// callback of the follow-up login.
    /// </summary>
    System.EventHandler OnInitDone;
    bool m_StartReg = true;

    internal bool IsInputEnabled() { return m_IsEnable; }

    void Awake()
    {
        // Defaults to the register tab when Init is never called.
        m_StartReg = true;
    }

    /// <summary>
    /// Must run before Start, which reads m_StartReg to pick the first tab.
    /// </summary>
    internal void Init(System.EventHandler pass_done, System.EventHandler init_done, bool reg_tab)
    {
        m_StartReg = reg_tab;
        OnInitDone = init_done;
    }

	// Use this for initialization
	void Start ()
    {       
        // Each button needs a child named "Label" with a UILabel; otherwise FindChild returns null
        // and the chained call throws.
        m_BtnDone.transform.FindChild("Label").gameObject.GetComponent<UILabel>().LocaleID = 792;      
        m_BtnOk.transform.FindChild("Label").gameObject.GetComponent<UILabel>().LocaleID = 617;
        m_BtnForgot.transform.FindChild("Label").gameObject.GetComponent<UILabel>().LocaleID = 1445;           

        SetTab(m_StartReg);        

        // The placeholder text is also the password field's default text, and the validation code
        // treats a field equal to it as empty.
        m_InputPass.label.text = mfGetDefaultPassText();
        m_InputPass.SetDefaultText(mfGetDefaultPassText());
        m_InputMail.text = World.GetUserMail();
    }

    internal string GetMail() { return m_InputMail.text; }
    internal void SetMailMessage(string msg)
    {
        m_Mail.text = msg;
    }

    internal void SetPassMessage(string msg)
    {
        m_Pass.text = msg;
    }

    internal void SetTab(bool register)
    {
        // Re-enables the controls before showing a tab, since an earlier request may have disabled
        // them.
        SetInteractable(true);
        if (m_StartReg)
            SetRegisterTab();
        else
            mfSetLoginTab(); 
    }

    void OnForgotClick()
    {
        string email = m_InputMail.text;
        bool isErr = false;
        // An empty address is checked first, so only one mail message is set; nothing is sent when
        // either check fails.
        if (email.Trim() == string.Empty)
        {
            isErr = true;
            m_Mail.LocaleID = 1204;
        }
        else
        {
            if (!World.IsValidEmail(email))
            {
                isErr = true;
                m_Mail.LocaleID = 1206;
            }
        }
        if (isErr)
            return;

        Packet reqPacket = new ResetPasswordPacket(email);
        ServerHandler.QueuePacketWithCallback(reqPacket, new System.EventHandler(OnGetMailForgot));
    }

    void OnGetMailForgot(object sender, System.EventArgs e)
    {
        // Unity's overloaded == on UnityEngine.Object reports a destroyed component as null, so a
        // reply that arrives after the window is gone is dropped.
        if ((Object)this == null)
            return;

        // A ForgotPasswordResult reply shows the same text as an invalid address; any other reply
        // stores the address and opens a notice dialog with a single exit button.
        if (e is ForgotPasswordResult)
            m_Mail.text = Locale.GetText(1206);
        else
        {
            string email = m_InputMail.text;
            World.SaveUserMail(email);

            WrapWndParams param = new WrapWndParams();
            param.IconName = "ib_notice";
            param.Message = Locale.GetText(674);
            param.Caption = Locale.GetText(1446);
            param.sound = EDialogSound.ui_positive;
            ArrayList buttons = new ArrayList();
            buttons.Add(EButton.Exit);
            param.Buttons = buttons;
            param.WindowId = 666;

            Dlg.ShowDialogWindowNGUI(param);
        }
    }

    void CheckMailAccount(string mail)
    {
        // The saved-account indicator exists only on the register tab; the login tab hides it.
        if (m_CurrentTab != 0)
            return;
        if (mail.Trim() != string.Empty)
        {
            string tmpAccount = World.GetSavedUserMail();
            // The comparison is exact, so with the lowercased input from Update a saved address
            // matches only if it is stored in lowercase.
            if (tmpAccount == mail)
            {
                // Green shows when the typed address equals the saved one; red shows otherwise,
                // including for a blank field.
                m_Required.LocaleID = 1462;
                m_Green.enabled = true;
                m_Red.enabled = false;
            }
            else
            {
                m_Required.LocaleID = 1461;
                m_Green.enabled = false;
                m_Red.enabled = true;
            }
        }
        else
        {
            m_Required.LocaleID = 1461;
            m_Green.enabled = false;
            m_Red.enabled = true;
        }
    }

    internal void Update()
    {
        // Example: at 60 frames per second the sum passes 2 after about 120 frames; that frame
        // runs the checks and resets the timer without adding its own deltaTime.
        if (m_TimeToCheck > TIMEOUT_REQUEST_ANSWER)
        {
            m_TimeToCheck = 0;
            CheckMailAccount(m_InputMail.text.ToLower());

            string tmpStr = string.Empty;
            if (m_InputMail.text.Trim() == string.Empty)
            {
                tmpStr = Locale.GetText(1204);
                // A label is reassigned only when its text changes; a valid address sets a single
                // space.
                if (tmpStr != m_Mail.text)
                    m_Mail.text = tmpStr;
            }
            else if (!World.IsValidEmail(m_InputMail.text))
            {
                tmpStr = Locale.GetText(1206);
                if (tmpStr != m_Mail.text)
                    m_Mail.text = tmpStr;
            }
            else
                m_Mail.text = " ";
           
            // A field equal to the placeholder text counts as empty.
            if (m_InputPass.text.Trim() == string.Empty || m_InputPass.text == mfGetDefaultPassText())
            {
                tmpStr = Locale.GetText(1205);
                if (tmpStr != m_Pass.text)
                    m_Pass.text = tmpStr;
            }
            else if (m_InputPass.text != mfGetDefaultPassText())
            {
                if (!World.IsAlphanumericPassword(m_InputPass.text))
                {
                    tmpStr = Locale.GetText(1266);
                    if (tmpStr != m_Pass.text)
                        m_Pass.text = tmpStr;
                }
                else
                    m_Pass.text = string.Empty;
            }
        }
        else
            m_TimeToCheck += Time.deltaTime;
    }
   
    void OnLoginClick()
    {
        string emailLogin = m_InputMail.text;
        if (!World.IsValidEmail(emailLogin))
            return;
        string tmpPass = m_InputPass.text;
        // Invalid input returns here with no message; the periodic checks in Update show the
        // reason.
        if (tmpPass == string.Empty || tmpPass.Trim() == mfGetDefaultPassText().Trim())
            return;

        SetInteractable(false);

        World.Instance.m_SpinnerHandler.SetState("REG_LOGIN_CLICK", true);

        // Only the MD5 hash from World.ComputeMd5Hash goes into the packet, not the typed
        // password.
        string hashPass = World.ComputeMd5Hash(tmpPass);
        Packet reqPacket = new LoginPacket(emailLogin, hashPass);
        ServerHandler.QueuePacketWithCallback(reqPacket, new System.EventHandler(OnDoLogin));
    }

    private void OnDoLogin(object sender, System.EventArgs e)
    {
        if ((Object)this == null)
            return;

        // A null sender is handled as success: the fields are checked again and stored before the
        // result is forwarded, while any other sender goes straight to OnInitDone.
        if (sender == null)
        {
            string curr_email = m_InputMail.text;
            if (!World.IsValidEmail(curr_email))
                return;

            string tmpPass = m_InputPass.text;
            if (tmpPass == string.Empty || tmpPass.Trim() == mfGetDefaultPassText().Trim())
                return;
           
            World.SaveUserMail(curr_email);
            // Stores the field text through SaveHashedPassword; OnDoReg reads the stored value
            // back with GetSavedPassword.
            World.SaveHashedPassword(tmpPass);
        }

        if (OnInitDone != null)
            OnInitDone(sender, e);
    }

    string mfGetDefaultPassText() { return Locale.GetText(1469); }
  
    void OnTabClick(int index)
    {
        m_CurrentTab = index;
        // Indices other than 0 and 1 are stored but change no layout.
        if (m_CurrentTab == 0)
            SetRegisterTab();
        if (m_CurrentTab == 1)
            mfSetLoginTab();      
    }

    void OnRegisterClick()
    {
        bool isError = false;
        // Both fields are checked before returning, so each can show its own message at once.
        if (m_InputMail.text.Trim() == string.Empty)
        {
            isError = true;
            m_Mail.text = Locale.GetText(1204);
        }
        else if (!World.IsValidEmail(m_InputMail.text))
        {
            isError = true;
            m_Mail.text = Locale.GetText(1206);
        }       

        if (m_InputPass.text == mfGetDefaultPassText() || m_InputPass.text.Trim() == string.Empty)
        {
            m_Pass.text = Locale.GetText(1205);
            isError = true;
        }
        else if (!World.IsAlphanumericPassword(m_InputPass.text))
        {
            isError = true;
            m_Pass.text = Locale.GetText(1266);
        }

        if (isError)
            return;

        SetInteractable(false);

        World.Instance.m_SpinnerHandler.SetState("REG_LOGIN_CLICK", true);

        string email = string.Empty;
        string pass = string.Empty;
        if ((Object)m_InputMail != null)
            email = m_InputMail.text;
        if ((Object)m_InputPass != null)
            pass = m_InputPass.text;
        string hashPass = World.ComputeMd5Hash(m_InputPass.text);

        // Sends the address, the MD5 hash of the password field, the device id and the current
        // locale's short description.
        Packet reqPacket = new RegisterUserPacket(email, hashPass, ServerHandler.GetDeviceId(), Locale.GetCurrentLocaleShortDescription());
        ServerHandler.QueuePacketWithCallback(reqPacket, new System.EventHandler(OnDoReg));
    }
        
    internal void SetInteractable(bool enable)
    {
        m_IsEnable = enable;
        m_BtnOk.IsEnable = enable;
        m_BtnDone.IsEnable = enable;
        m_BtnForgot.IsEnable = enable;

        // The tabs are toggled only when both references are assigned; the three buttons must
        // always be assigned.
        if ((Object)m_LoginTab != null && (Object)m_RegTab != null)
        {
            m_LoginTab.isEnable = enable;
            m_RegTab.isEnable = enable;
        }
    }

    void mfSetLoginTab()
    {
        if ((Object)m_RegTab != null && (Object)m_LoginTab != null)
        {
            m_RegTab.isSelected = false;
            m_LoginTab.isSelected = true;
        }

        m_HeaderWnd.LocaleID = 1456;
        // The login tab shows the Ok and Forgot buttons and hides Done and the saved-account
        // indicator; SetRegisterTab does the reverse.
        m_BtnForgot.gameObject.SetActiveRecursively(true);
        m_BtnOk.gameObject.SetActiveRecursively(true);
        m_BtnDone.gameObject.SetActiveRecursively(false);
        m_Header.LocaleID = 1458;

        m_Required.transform.parent.gameObject.SetActiveRecursively(false);
        m_Green.enabled = false;
        m_Red.enabled = false;

        m_CurrentTab = 1;        
    }

    void SetRegisterTab()
    {
        if ((Object)m_RegTab != null && (Object)m_LoginTab != null)
        {
            m_RegTab.isSelected = true;
            m_LoginTab.isSelected = false;
        }    

        m_HeaderWnd.LocaleID = 1455;
        m_BtnForgot.gameObject.SetActiveRecursively(false);
        m_BtnOk.gameObject.SetActiveRecursively(false);
        m_BtnDone.gameObject.SetActiveRecursively(true);
        m_Header.LocaleID = 1457;

        m_Required.transform.parent.gameObject.SetActiveRecursively(true);
        m_Green.enabled = true;
        m_Red.enabled = true;

        m_CurrentTab = 0;
    }

    private void OnDoReg(object sender, System.EventArgs e)
    {
        if ((Object)this == null)
            return;
        // Turns off the spinner set by OnRegisterClick before either outcome is handled.
        World.Instance.m_SpinnerHandler.SetState("REG_LOGIN_CLICK", false);
        if (sender == null)
        {
            string email = m_InputMail.text;
            string pass = m_InputPass.text;
            World.SaveUserMail(email);
            World.SaveHashedPassword(pass);

            // Reads the address and password back from World's storage, so the login uses the
            // stored values and sends its reply straight to OnInitDone.
            email = World.GetUserMail();
            pass = World.GetSavedPassword();
            Packet reqPacket = new LoginPacket(email, pass);
            ServerHandler.QueuePacketWithCallback(reqPacket, OnInitDone);
        }
        else
        {
            SetInteractable(true);
            // Error codes 11013, 11014 and 11016 each open a notice dialog with its own caption
            // and window id; any other error only re-enables the controls.
            if (sender is ServerErrorResponse)
            {
                ServerErrorResponse err = (ServerErrorResponse)sender;
                if (err.ErrorCode == 11013)
                    Dlg.ShowDialogWindowNGUI(new WrapWndParams() { IconName = "ib_notice", Message = Locale.GetText(728), Caption = Locale.GetText(1471),
                        sound = EDialogSound.ui_negative, WindowId = 1471 });
                else if (err.ErrorCode == 11014)
                    Dlg.ShowDialogWindowNGUI(new WrapWndParams() { IconName = "ib_notice", Message = Locale.GetText(728), Caption = Locale.GetText(1470),
                        sound = EDialogSound.ui_negative, WindowId = 1470 });
                else if (err.ErrorCode == 11016)
                    Dlg.ShowDialogWindowNGUI(new WrapWndParams() { IconName = "ib_notice", Message = Locale.GetText(728), Caption = Locale.GetText(1472),
                        sound = EDialogSound.ui_negative, WindowId = 1472 });                
            }
        }       
    }
}
