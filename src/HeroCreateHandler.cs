/*
 * Runs the hero screen in one of two modes, chosen by Init before Start. In create mode it shows
 * per-race skill bars and registers a new player. In edit mode it charges gold to change the look
 * and name of an existing hero. Race, gender, look and name live on World.Instance.Character; the
 * checkboxes, bars and sprite animation only mirror that state. Server requests (name generation,
 * random look, login, register, skin change, delete) run through ServerHandler callbacks. Each
 * callback first checks whether this screen was destroyed, then re-enables the controls it
 * disabled before sending. Start wires everything, and InitData can run again after a login or
 * relogin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Unity component for the hero screen. The fields filled in the inspector must point at objects
/// that carry the expected UI components, because Awake and InitData fetch those components without
/// null checks.
/// </summary>
public class HeroCreateHandler : BaseScreenHandler
{
    /// <summary>
    /// Static flag shared across screens. It is set to false just before a successful login opens
    /// another screen, and set back to true when this screen is destroyed.
    /// </summary>
    public static bool IsUseBackBtn = true;
    /// <summary>
    /// Selects the create flow (skill bars, register packet) or the edit flow (price pane,
    /// skin-change packet). It defaults to create until Init changes it.
    /// </summary>
    private bool isCreateMode = true;
    /// <summary>
    /// Recomputed before every name or random-look request. It is true only while the name field
    /// still holds the last server-suggested name, and it is always false on the mgates channel.
    /// </summary>
    private bool requestNewName = true;
    /// <summary>
    /// Gold price of a skin change. It is only set in edit mode, from index 1 of the configured
    /// price array, and it stays 0 in create mode.
    /// </summary>
    private int skinChangeCost = 0;
    /// <summary>
    /// Shared upper bound for all five skill bars, so their lengths are comparable with each other
    /// and across races.
    /// </summary>
    internal static int maxSkillValue = 0;

    [SerializeField]
    public UILabel m_WndHeader = null;
    [SerializeField]
    private UIInput m_InputInvite = null;

    #region race_elements
    private UICheckBoxRace elfCheckbox = null;
    private UICheckBoxRace orcCheckbox = null;
    private UICheckBoxRace humanCheckbox = null;
    [SerializeField]
    public Transform m_ElfTr = null;
    [SerializeField]
    public Transform m_OrcTr = null;
    [SerializeField]
    public Transform m_HumanTr = null;
    [SerializeField]
    public GameObject m_Login = null;
    [SerializeField]
    public GameObject m_Delete = null;
    #endregion

    #region gender_elements
    private UICheckbox maleCheckbox = null;
    private UICheckbox femaleCheckbox = null;
    [SerializeField]
    public Transform m_MaleTr = null;
    [SerializeField]
    public Transform m_FemaleTr = null;
    [SerializeField]
    public GameObject m_CostPane = null;
    [SerializeField]
    public GameObject m_SkillsPane = null;
    #endregion

    #region input_name
    private UIInput nameInput = null;
    #endregion

    #region skill_bars
    private UIProgressBarColored attackBar = null;
    private UIProgressBarColored luckBar = null;
    private UIProgressBarColored defenceBar = null;
    private UIProgressBarColored agilityBar = null;
    private UIProgressBarColored healthBar = null;
    [SerializeField]
    public Transform m_InputNameTr = null;
    [SerializeField]
    public Transform m_AttackTr = null;
    [SerializeField]
    private Transform m_LuckTr = null;
    [SerializeField]
    public Transform m_DefenceTr = null;
    [SerializeField]
    public Transform m_AgilityTr = null;
    [SerializeField]
    public Transform m_HealthTr = null;
    #endregion

    #region skill_labels
    private UILabel attackLabel = null;
    private UILabel luckLabel = null;
    private UILabel defenceLabel = null;
    private UILabel agilityLabel = null;
    private UILabel healthLabel = null;
    [SerializeField]
    public Transform m_AttackValTr = null;
    [SerializeField]
    public Transform m_LuckValTr = null;
    [SerializeField]
    public Transform m_DefenceValTr = null;
    [SerializeField]
    public Transform m_AgilityValTr = null;
    [SerializeField]
    public Transform m_HealthValTr = null;
    #endregion

    private UIButtonColored deleteButton = null;
    [SerializeField]
    private Transform m_BtnDeleteTr = null;
    [SerializeField]
    private Transform m_BtnDoneTr = null;

    public GameObject m_NextBtn = null;
    public GameObject m_PrevBtn = null;
    public GameObject m_RandomBtn = null;
    private SpriteAnimationWrapper heroAnimation = null;

    /// <summary>
    /// Five skill values per race, in SkillID order 1 to 5. It is created in Start before InitData
    /// runs, because LoadRaceSkills writes into it.
    /// </summary>
    private Dictionary<ERace, List<int>> raceSkills = null;
    
    /// <summary>
    /// Callback supplied through Init and invoked only after the register request succeeds.
    /// </summary>
    private EventHandler onComplete = null;
    /// <summary>
    /// Last name proposed by the server, or the player's current name at start. Comparing it with
    /// the input tells whether the player typed a name of their own.
    /// </summary>
    private string suggestedName = string.Empty;
    /// <summary>
    /// Holds whichever modal is open, the delete confirmation or the name confirmation. Several
    /// close paths destroy it.
    /// </summary>
    private GameObject confirmDialog = null;
    /// <summary>
    /// Login dialog opened from this screen. It is kept so a failed login can re-init the same
    /// dialog instead of creating another one.
    /// </summary>
    private RegisterOrLoginHandler loginHandler = null;

    public HeroCreateHandler()
    {
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the UIDisableObject of this object can
    /// still be reached after Destroy(gameObject) is called.
    /// </summary>
    private void OnGlobalBackClick()
    {
        Destroy(confirmDialog);
        Destroy(gameObject);
        UIDisableObject go = gameObject.GetComponent<UIDisableObject>();
        go.DisableElements(true);
        SetControlsEnabled(true);
    }

    /// <summary>
    /// Enter acts like the Done button in both modes.
    /// </summary>
    private void OnGlobalKeyClick(KeyCode key)
    {
        if (key == KeyCode.Return)
        {
            OnDoneClick();
        }
    }

    /// <summary>
    /// Undoes every subscription made in Start and in activity mode, so the character and the
    /// activity pane no longer call into a destroyed screen.
    /// </summary>
    private void OnDestroy()
    {
        IsUseBackBtn = true;
        HeroActivityPaneHandler.OnClose -= this.OnActivityFinished;
        if (World.GetCharacter() != null)
            World.GetCharacter().RemoveAppearanceChanged(this.OnLookChanged);
        // The camera reset and the sprite cache clear only happen when Start got far enough to
        // create the animation.
        if (heroAnimation != null)
        {
            if (Camera.mainCamera != null)
            {
                Camera.mainCamera.SendMessage("ResetCamera2D");
            }
            if (heroAnimation != null)
            {
                heroAnimation.Delete();
            }
            SpriteAnimationUtility.ClearCache();
        }

        if (World.Instance != null && World.Instance.Character != null)
        {
            World.Instance.Character.RemoveGenderChanged(new GenderCallback(OnGenderChanged));
            World.Instance.Character.RemovePlayerNameChanged(new NameCallback(OnNameChanged));
        }
        Destroy (confirmDialog);
    }

    /// <summary>
    /// Removes the login dialog only while its input is enabled, then shows this screen again and
    /// reloads its data.
    /// </summary>
    private void CloseLogin()
    {
        if (loginHandler != null && loginHandler.IsInputEnabled())
        {
            Destroy(loginHandler.gameObject);
        }
        gameObject.SetActiveRecursively(true);
        InitData();
    }

    /// <summary>
    /// Adds or overwrites, so calling it again for a race replaces that race's earlier values
    /// instead of throwing on a duplicate key.
    /// </summary>
    internal void StoreRaceSkills(ERace rc, List<int> arr)
    {
        if (!raceSkills.ContainsKey(rc))
        {
            raceSkills.Add(rc, arr);
        }
        else
        {
            raceSkills[rc] = arr;
        }
    }

    /// <summary>
    /// Reply from a GenerateNamesPacket. The sender is either an ArrayList, whose first entry is
    /// used, or a plain string. An empty list or any other type leaves the name unchanged, but the
    /// controls are re-enabled in every case.
    /// </summary>
    private void OnNameGenerated(object sender, EventArgs e)
    {
        // Unity's overloaded equality makes this true once the component is destroyed, which can
        // happen while the request is in flight.
        if (this == null)
            return;

        if (sender is ArrayList)
        {
            ArrayList arr = (ArrayList)sender;
            if ((arr != null) && (arr.Count > 0))
            {
                suggestedName = (string)arr[0];
                nameInput.text = suggestedName;
            }
        }
        else if (sender is string)
        {
            suggestedName = (string)sender;
            nameInput.text = suggestedName;
        }

        SetControlsEnabled(true);
    }

    /// <summary>
    /// The null checks let this run even when some controls are not wired. Disabling turns the
    /// gender colliders into triggers and switches off the Random and Done buttons.
    /// </summary>
    private void SetControlsEnabled(bool en)
    {
        if (maleCheckbox != null)
        {
            maleCheckbox.collider.isTrigger = !en;
        }
        if (femaleCheckbox != null)
        {
            femaleCheckbox.collider.isTrigger = !en;
        }
        if (m_RandomBtn != null)
        {
            m_RandomBtn.GetComponent<UIButtonColored>().IsEnable = en;
        }
        if (m_BtnDoneTr != null)
        {
            m_BtnDoneTr.GetComponent<UIButtonColored>().IsEnable = en;
        }
    }

    /// <summary>
    /// Controls are disabled before the gender changes. RequestNames or its server reply enables
    /// them again, so every path restores them.
    /// </summary>
    private void OnGenderClick(bool check_ed)
    {
        SetControlsEnabled(false);

        World.Instance.Character.CurrGender = maleCheckbox.isChecked ? EGender.male : EGender.female;
        // For example, with suggestion "Aron" and input "Aron" a new name is fetched for the new
        // gender. If the player typed "Bob", "Bob" is kept.
        requestNewName = nameInput.text == suggestedName;

        if (StartupScreen.Connection.Data == ShareChannel.mgates)
        {
            requestNewName = false;
        }
        RequestNames(1);
    }

    /// <summary>
    /// Either queues the request, whose reply re-enables the controls in OnNameGenerated, or
    /// re-enables them at once when no name is wanted.
    /// </summary>
    private void RequestNames(int count)
    {
        if (requestNewName)
        {
            ServerHandler.QueuePacketWithCallback(new GenerateNamesPacket(World.Instance.Character.CurrGender, count), this.OnNameGenerated);
        }
        else
        {
            SetControlsEnabled(true);
        }
    }

    /// <summary>
    /// Each race checkbox handler sets the race and then reloads the skills, which also writes the
    /// new race's values into the character.
    /// </summary>
    private void OnElf(bool check)
    {
        World.Instance.Character.CurrRace = ERace.elf;
        LoadRaceSkills();
    }

    private void OnHuman(bool check)
    {
        World.Instance.Character.CurrRace = ERace.human;
        LoadRaceSkills();
    }

    private void OnOrc(bool check)
    {
        World.Instance.Character.CurrRace = ERace.orc;
        LoadRaceSkills();
    }

    /// <summary>
    /// Builds the per-race skill lists from the character's ServerData, using key "1" for human,
    /// "3" for elf and "2" for orc. Each entry is a dictionary keyed by SkillID names. A missing
    /// race key leaves that race's earlier list in place. Edit mode skips all of this, because
    /// skills are not shown there.
    /// </summary>
    private void LoadRaceSkills()
    {
        if ((this == null) || (World.Instance == null) || (World.Instance.Character == null))
            return;

        if (!isCreateMode)
            return;

        Dictionary<string, object> serverData = World.Instance.Character.ServerData;

        List<int> hum = new List<int>();
        string key = 1.ToString();
        if (serverData.ContainsKey(key))
        {
            Dictionary<string, object> humTmp = (Dictionary<string, object>)serverData[key];
            // i runs from 1 to 5. Enum.Parse turns the number into a SkillID member, and that
            // member's name is the lookup key. A missing key or a value that is not a boxed int
            // throws.
            for (int i = 1; i < 6; ++i)
            {
                string hval = Enum.Parse(typeof(SkillID), i.ToString()).ToString();
                hum.Add((int)humTmp[hval]);
            }
            StoreRaceSkills(ERace.human, hum);
        }

        List<int> elf = new List<int>();
        key = 3.ToString();
        if (serverData.ContainsKey(key))
        {
            Dictionary<string, object> elfTmp = (Dictionary<string, object>)serverData[key];
            for (int i = 1; i < 6; ++i)
            {
                string val = Enum.Parse(typeof(SkillID), i.ToString()).ToString();
                elf.Add((int)elfTmp[val]);
            }
            StoreRaceSkills(ERace.elf, elf);
        }

        key = 2.ToString();
        if (serverData.ContainsKey(key))
        {
            List<int> orc = new List<int>();
            Dictionary<string, object> orcTmp = (Dictionary<string, object>)serverData[key];
            for (int i = 1; i < 6; ++i)
            {
                string val = Enum.Parse(typeof(SkillID), i.ToString()).ToString();
                orc.Add((int)orcTmp[val]);
            }
            StoreRaceSkills(ERace.orc, orc);

        }
        // The bound is taken over every race, not just the selected one. With a highest human
        // value of 7 and a highest orc value of 9, every bar uses 9.
        ComputeMaxSkill(true);

        ApplySkillsToWorld();
    }

    /// <summary>
    /// With race set, the result is the largest value across all stored race lists. Otherwise it is
    /// the character's own highest skill level. It starts at 0, so an empty dictionary yields 0.
    /// </summary>
    internal void ComputeMaxSkill(bool race)
    {
        maxSkillValue = 0;
        if (race)
        {
            foreach (KeyValuePair<ERace, List<int>> pair in raceSkills)
            {
                foreach (int i in pair.Value)
                {
                    maxSkillValue = i > maxSkillValue ? i : maxSkillValue;
                }
            }
        }
        else
        {
            maxSkillValue = World.Instance.Character.m_Skils.GetHighestSkillLevel();
        }
    }

    /// <summary>
    /// The screen redraws through the character's appearance-changed event, which OnLookChanged
    /// handles.
    /// </summary>
    private void OnPrev()
    {
        World.Instance.Character.PreviousAppearanceOption();
    }

    private void OnNext()
    {
        World.Instance.Character.NextAppearanceOption();
    }

    /// <summary>
    /// Copies the stored values for the current race into the character, using list index i-1 for
    /// SkillID i. A race with no stored list leaves the character's skills untouched.
    /// </summary>
    internal void ApplySkillsToWorld()
    {
        for (int i = 1; i < 6; ++i)
        {
            if (raceSkills.ContainsKey(World.Instance.Character.CurrRace))
            {
                int val = raceSkills[World.Instance.Character.CurrRace][i - 1];
                World.Instance.Character.SetSkill((SkillID)i, val);
            }
        }

        // Bars and labels are only fetched in create mode, so refreshing them in edit mode would
        // reach null fields.
        if (isCreateMode)
        {
            UpdateSkillBars();
        }
    }

    /// <summary>
    /// The "RANDOM_CLICK" key registered here is removed in OnRandomLookReceived. Skills and
    /// selection are applied now and again when the reply arrives.
    /// </summary>
    private void OnRandomClick()
    {
        SetControlsEnabled(false);
        World.RegisterLoadedAssetKey("RANDOM_CLICK");
        requestNewName = nameInput.text == suggestedName;
        if (StartupScreen.Connection.Data == ShareChannel.mgates)
        {
            requestNewName = false;
        }

        World.Instance.Character.CreateCharacter(requestNewName, this.OnRandomLookReceived);
        ApplySkillsToWorld();
        RefreshSelection();
    }

    private void OnLoginClick()
    {
        ShowLoginDialog();
    }

    /// <summary>
    /// Hides this whole screen while the login dialog is up. The result comes back through
    /// OnLoginResult.
    /// </summary>
    private void ShowLoginDialog()
    {
        gameObject.SetActiveRecursively(false);
        loginHandler =
            World.CreateDialogSnapped("GUIInterface/GUILoginDlg_new", ScreenOptions.LoginDialogName(), false, false).GetComponent<RegisterOrLoginHandler>();
        loginHandler.Init(null, new EventHandler(this.OnLoginResult), false);
    }

    /// <summary>
    /// Turns the spinner off before the destroyed check so it cannot stay on. Access denied shows a
    /// notice and logs in again with the saved credentials. Authentication failure shows a notice
    /// and reloads this screen. Other errors show a message in the login dialog. On success the
    /// player moves to their stored screen unless that screen is hero creation.
    /// </summary>
    private void OnLoginResult(object sender, EventArgs e)
    {
        World.Instance.m_SpinnerHandler.SetState("REG_LOGIN_CLICK", false);

        if (this == null)
        {
            return;
        }

        try
        {
            // Removes the dialog with id 125 if one is open.
            Dlg.RemoveDialog(125);
            if (sender != null && sender is ServerErrorResponse)
            {
                ServerErrorResponse args = (ServerErrorResponse) sender;
                if (args != null)
                {
                    // Rebuilds the login dialog's callback. This happens even on the branches
                    // below that destroy the dialog right after.
                    string currName = World.GetUserMail();

                    if (loginHandler == null)
                    {
                        ShowLoginDialog();
                    }
                    else
                    {
                        loginHandler.Init(null, new EventHandler(this.OnLoginResult), false);
                    }

                    if (args.ErrorCode == PacketType.GU_ACCOUNT_ACCESS_DENIED)
                    {
                        Dlg.ShowDialogWindowNGUI(
                            new WrapWndParams
                            {
                                IconName = "ib_notice",
                                Message = Locale.GetText(Locale.I.main_Notice),
                                Caption = Locale.GetText(Locale.I.main_LoginDeleted),
                                sound = EDialogSound.ui_negative,
                                WindowId = Locale.I.main_LoginDeleted
                            });

                        Destroy(loginHandler.gameObject);
                        loginHandler = null;
                        gameObject.SetActiveRecursively(true);

                        string newName = World.GetUserMail();
                        string pass = World.GetSavedPassword();
                        Packet loginPacket = new LoginPacket(newName, pass);
                        ServerHandler.QueuePacketWithCallback(new LoginPacket(newName, pass), OnReloginDone);
                    }
                    else if(args.ErrorCode == PacketType.GU_AUTHENTICATION_FAILED)
                    {
                        Dlg.ShowDialogWindowNGUI(
                            new WrapWndParams
                            {
                                IconName = "ib_notice",
                                Message = Locale.GetText(Locale.I.main_Notice),
                                Caption = Locale.GetText(Locale.I.main_AccountNotFound),
                                sound = EDialogSound.ui_negative,
                                WindowId = Locale.I.main_AccountNotFound
                            });
                        Destroy(loginHandler.gameObject);
                        loginHandler = null;
                        gameObject.SetActiveRecursively(true);

                        InitData();
                    }
                    else
                    {
                        loginHandler.SetPassMessage(Locale.GetText(Locale.I.main_GENERAL_ERROR));
                    }

                    return;
                }
            }

            // A successful login for a hero whose stored screen is another one leaves this screen.
            // A stored init screen is sent to the village instead.
            if (World.Instance.Character != null && World.Instance.Character.CurrentScreen != EScreenID.craft_hero)
            {
                Destroy(loginHandler.gameObject);
                loginHandler = null;

                EScreenID scr = World.Instance.Character.CurrentScreen;
                if (scr == EScreenID.craft_hero)
                    scr = EScreenID.village;
                if (scr == EScreenID.init)
                    scr = EScreenID.village;

                // Packet.ScreenToSend holds the target screen only during the OpenScreen call and
                // is reset to invalid right after it.
                Packet.ScreenToSend = scr;
                HeroCreateHandler.IsUseBackBtn = false;
                StartupScreen.OpenScreen(scr);

                Packet.ScreenToSend = EScreenID.invalid;
            }
            else
            {
                // Hero creation is still the stored screen, so the login only switched accounts.
                // The screen comes back and reloads its data.
                if (loginHandler != null)
                {
                    Destroy(loginHandler.gameObject);
                }
                this.gameObject.SetActiveRecursively(true);
                InitData();
            }
        }
        catch (Exception ex)
        {
            // Any exception in the flow is reported together with the modal-dialog state, and all
            // loaded-asset keys are cleared.
            ErrorReporter.SentFormattedMSG("Error : " + ex + " " + ScreenBase.isActiveModalDialog, string.Empty);
            World.ClearLoadedAssetKeys();
        }
    }

    /// <summary>
    /// Reply to the automatic relogin after access was denied. It reloads the screen data for the
    /// logged-in account.
    /// </summary>
    private void OnReloginDone(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }

        InitData();
    }

    /// <summary>
    /// Create mode submits the hero. In edit mode the lower-cased name is first checked against
    /// maintenance commands, each of which acts and returns without sending a skin change.
    /// </summary>
    private void OnDoneClick()
    {
        if (isCreateMode)
        {
            SubmitHero(true);
        }
        else
        {
            string name = nameInput.text.ToLower();
            // "cleancache" anywhere in the name wipes PlayerPrefs and Unity's asset cache.
            if (name.Contains("cleancache"))
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Caching.CleanCache();
                return;
            }
            else if (name.Contains("tupr"))
            {
                // For example, "tupr12" becomes "12", so step 12 is sent and the village opens.
                // Unparsable text leaves a at 0.
                name = name.Replace("tupr", string.Empty);
                uint a = 0;
                try
                {
                    uint.TryParse(name, out a);
                    ServerHandler.QueuePacket(new SetTutorialStepPacket(a));
                    World.AssignScreenSimple(EScreenID.village);
                }
                catch (Exception)
                {
                }
                return;
            }
            else if (name == "dbglogon")
            {
                World.UseDebugLog = true;
                PlayerPrefs.SetInt("dbgmode", 1);
                PlayerPrefs.Save();
                return;
            }
            else if (name == "dbglogoff")
            {
                World.UseDebugLog = false;
                PlayerPrefs.SetInt("dbgmode", 0);
                PlayerPrefs.Save();
                return;
            }
            else if (name == "checkon")
            {
                World.IsPaused = true;
                PlayerPrefs.SetInt("checkon", 1);
                PlayerPrefs.Save();
                return;
            }
            else if (name == "checkoff")
            {
                World.IsPaused = false;
                PlayerPrefs.SetInt("checkon", 0);
                PlayerPrefs.Save();
                return;
            }

            // Validation and the request use the text as typed, not the lower-cased copy.
            name = nameInput.text;
            // Nothing differs from the backup, so the player goes back without a request or a
            // charge.
            if (!HasChanges())
            {
                World.GoBackScreen();
                return;
            }
            if (!IsValidName(name))
            {
                Dlg.ShowDialogWindowNGUI(87);
            }
            else if (skinChangeCost > World.Instance.Character.GetGold())
            {
                Dictionary<string, string> argsAsHash = new Dictionary<string, string>();
                argsAsHash.Add("value", skinChangeCost.ToString());

                // The "value" entry carries the price for the dialog text.
                Dlg.ShowDialogWindowNGUI(57, argsAsHash, null);
            }
            else
            {
                SendChangeSkin(name);
            }
        }
    }

    /// <summary>
    /// The spinner state and the "EDIT_HERO" key set here are both cleared in OnSkinChanged,
    /// whatever the reply is.
    /// </summary>
    private void SendChangeSkin(string name)
    {
        World.Instance.m_SpinnerHandler.SetState("EDIT_HERO", true);
        World.RegisterLoadedAssetKey("EDIT_HERO");
        Packet packet = new ChangeSkinPacket(name, World.Instance.Character.CurrRace, World.Instance.Character.CurrGender, World.Instance.Character.GetPartValue(ETypePart.Head), World.Instance.Character.GetPartValue(ETypePart.Body));
        ServerHandler.QueuePacketWithCallback(packet, this.OnSkinChanged);
    }

    /// <summary>
    /// An error reply leaves the player on the screen with the backup kept. Success clears the
    /// backup and asks for confirmation.
    /// </summary>
    private void OnSkinChanged(object sender, EventArgs e)
    {
        World.Instance.m_SpinnerHandler.SetState("EDIT_HERO", false);
        World.RemoveLoadedAssetKey("EDIT_HERO");

        if (this == null)
        {
            return;
        }
        if (sender != null && sender is ServerErrorResponse)
        {
            return;
        }
        World.Instance.Character.m_BackUpChar = null;
        Dlg.ShowDialogWindowNGUI(73, new ButtonResultHandler(OnSkinChangeConfirmed));
    }

    /// <summary>
    /// Any button closes both dialogs and the screen, then returns to the previous screen.
    /// </summary>
    private bool OnSkinChangeConfirmed(object sender, EButton btn)
    {
        UnityEngine.Object.Destroy (confirmDialog);
        UnityEngine.Object.Destroy (this.gameObject);
        World.Instance.Character.m_BackUpChar = null;
        World.GoBackScreen ();
        return true;
    }

    /// <summary>
    /// Compares the backup taken before editing with the current body, gender, typed name and race.
    /// Head changes are not compared. m_BackUpChar must be set whenever edit mode reaches this
    /// method.
    /// </summary>
    private bool HasChanges()
    {
        if (World.Instance.Character.m_BackUpChar.UserBodyIndex != World.Instance.Character.GetBody())
        {
            return true;
        }
        if (World.Instance.Character.m_BackUpChar.UserGender != World.Instance.Character.CurrGender)
        {
            return true;
        }
        if (World.Instance.Character.m_BackUpChar.UserName != nameInput.text)
        {
            return true;
        }
        if (World.Instance.Character.m_BackUpChar.UserRace != World.Instance.Character.CurrRace)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Disables this screen's elements while the delete dialog is open. The mgates channel uses its
    /// own dialog layout, and the result goes to OnDeleteConfirmResult.
    /// </summary>
    private void OnDeleteClick()
    {
        UIDisableObject go = gameObject.GetComponent<UIDisableObject>();
        go.DisableElements(true);

        string path = "GUIInterface/GUIDlgDeleteConfirm";
        if (StartupScreen.Connection.Data == ShareChannel.mgates)
            path = "GUIInterface/GUIDlgDeleteConfirmMgates";

        confirmDialog = World.CreateDialogSnapped(path, "GUIDlgDeleteConfirm", true, true);
        confirmDialog.GetComponent<HeroDeleteHandler>().Init(new ButtonResultHandler(this.OnDeleteConfirmResult), string.Empty);
    }

    /// <summary>
    /// Has to be called before Start, because Start calls InitData, which reads the mode.
    /// </summary>
    internal void Init(bool create, EventHandler go_vlg)
    {
        isCreateMode = create;
        onComplete = go_vlg;
    }

    /// <summary>
    /// Caches the components the click handlers use before any of them can fire.
    /// </summary>
    private void Awake()
    {
        elfCheckbox = m_ElfTr.GetComponent<UICheckBoxRace>();
        orcCheckbox = m_OrcTr.GetComponent<UICheckBoxRace>();
        humanCheckbox = m_HumanTr.GetComponent<UICheckBoxRace>();

        maleCheckbox = m_MaleTr.GetComponent<UICheckbox>();
        femaleCheckbox = m_FemaleTr.GetComponent<UICheckbox>();

        nameInput = m_InputNameTr.GetComponent<UIInput>();
        deleteButton = m_BtnDeleteTr.GetComponent<UIButtonColored>();
    }

    /// <summary>
    /// Create mode binds the bars and labels, hides the price pane and the delete button, and loads
    /// the race skills. Edit mode hides the skills pane and shows the price. This runs from Start
    /// and again after every login or relogin.
    /// </summary>
    private void InitData()
    {
        if (this == null)
        {
            return;
        }

        if (isCreateMode)
        {
            attackBar = m_AttackTr.GetComponent<UIProgressBarColored>();
            luckBar = m_LuckTr.GetComponent<UIProgressBarColored>();
            defenceBar = m_DefenceTr.GetComponent<UIProgressBarColored>();
            agilityBar = m_AgilityTr.GetComponent<UIProgressBarColored>();
            healthBar = m_HealthTr.GetComponent<UIProgressBarColored>();
            attackLabel = m_AttackValTr.GetComponent<UILabel>();
            luckLabel = m_LuckValTr.GetComponent<UILabel>();
            defenceLabel = m_DefenceValTr.GetComponent<UILabel>();
            agilityLabel = m_AgilityValTr.GetComponent<UILabel>();
            healthLabel = m_HealthValTr.GetComponent<UILabel>();
            m_WndHeader.text = Locale.GetText(Locale.I.pproj_123_CharacterCreation);

            m_CostPane.SetActiveRecursively(false);

            // Repositions the button group after the delete button is hidden so no gap is left.
            UIButtonsGroup bg = deleteButton.transform.parent.gameObject.GetComponent<UIButtonsGroup>();
            deleteButton.gameObject.SetActiveRecursively(false);
            bg.Reposition();

            LoadRaceSkills();
            UpdateSkillBars();
        }
        else
        {
            m_WndHeader.text = Locale.GetText(Locale.I.pproj_125_Skins);
            if (m_SkillsPane != null)
            {
                m_SkillsPane.SetActiveRecursively(false);
            }
            ChangeSkinPrice chSkPr = (ChangeSkinPrice)(PriceRegistry.GetPrice(ConfigKey.change_skin_price));
            UILabel goldCost =
                m_CostPane.transform.FindChild("Label").GetComponent<UILabel>();

            skinChangeCost = chSkPr.cost_[1];

            // The "&value" placeholder in the localized text is replaced with the price.
            goldCost.text = Locale.GetText(Locale.I.popalert_ChangeSkin_description).Replace("&value", skinChangeCost.ToString());
        }
    }

    protected override void Start()
    {
        base.Start();
        heroAnimation = new SpriteAnimationWrapper(World.Instance.Character, new Rect(8.5f, 10, 25, 72.91666f), transform);
        // The input and suggestedName start equal, so the first gender or random click fetches a
        // new name unless the player edits it first.
        suggestedName =
        nameInput.text = World.Instance.Character.GetPlayerName();
        // Matches the 15-character upper limit in IsValidName.
        nameInput.maxChars = 15;
        raceSkills = new Dictionary<ERace,List<int>>();
        if (m_InputInvite != null)
            m_InputInvite.SetDefaultText(Locale.GetText(Locale.I.activity_WriteCode));
        InitData();

        // A hero with a running timer is shown busy. Navigation is hidden, an activity panel is
        // parented under this screen, and OnActivityFinished restores normal mode when the panel
        // closes.
        if (World.GetCharacter().IsAnyTimerRunning())
        {
            SetActivityMode(true);

            var anPane = World.CreateDialog("GUIInterface/GUIHeroInActivityPanel", ScreenOptions.ActivityPanelName(), false);
            anPane.transform.parent = this.transform;

            anPane.transform.localScale = Vector3.one;

            var activityPane = anPane.GetComponent<HeroActivityPaneHandler>();
            HeroActivityPaneHandler.OnClose += OnActivityFinished;
            heroAnimation.ShowBusyPose();
        }
        else
        {
            heroAnimation.ShowIdlePose();
        }

        RefreshSelection();
        World.ToggleTransition(false);

        // These subscriptions are removed in OnDestroy.
        World.Instance.Character.AddGenderChanged(new GenderCallback(OnGenderChanged));
        World.Instance.Character.AddPlayerNameChanged(new NameCallback(OnNameChanged));
        World.Instance.Character.AddAppearanceChanged(this.OnLookChanged);
    }

    private void OnLookChanged(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }

        heroAnimation.Refresh();
    }

    private void OnGenderChanged(EGender gn)
    {
    }

    private void OnNameChanged(string name)
    {
    }

    /// <summary>
    /// Unsubscribes itself first, so a later panel close has no effect on this screen.
    /// </summary>
    private void OnActivityFinished(object sender, EventArgs e)
    {
        HeroActivityPaneHandler.OnClose -= this.OnActivityFinished;
        SetActivityMode(false);
        heroAnimation.Refresh();
    }

    /// <summary>
    /// Falls back to finding the buttons by scene name when the inspector fields are empty. While
    /// busy, the previous, next and random buttons are hidden and the screen's elements are
    /// disabled.
    /// </summary>
    private void SetActivityMode(bool act)
    {
        if (m_NextBtn == null)
            m_NextBtn = GameObject.Find("ButtonNext");

        if (m_PrevBtn == null)
            m_PrevBtn = GameObject.Find("ButtonPrev");

        if (m_RandomBtn == null)
            m_RandomBtn = GameObject.Find("BTN_Random");

        m_NextBtn.SetActiveRecursively(!act);
        m_PrevBtn.SetActiveRecursively(!act);
        m_RandomBtn.SetActiveRecursively(!act);
        UIDisableObject go = GetComponent<UIDisableObject>();
        go.DisableElements(act);
    }

    /// <summary>
    /// Syncs the checkboxes with the character. Only the current race's box is set here, and the
    /// other race boxes are not touched.
    /// </summary>
    private void RefreshSelection()
    {
        if (World.Instance.Character != null)
        {
            maleCheckbox.SetChecked(World.Instance.Character.CurrGender == EGender.male, false);
            femaleCheckbox.SetChecked(World.Instance.Character.CurrGender == EGender.female, false);
            switch (World.Instance.Character.CurrRace)
            {
                case ERace.orc:
                    orcCheckbox.SetChecked(true, false);
                    break;
                case ERace.elf:
                    elfCheckbox.SetChecked(true, false);
                    break;
                case ERace.human:
                    humanCheckbox.SetChecked(true, false);
                    break;
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Reply to CreateCharacter. It removes the "RANDOM_CLICK" key before the destroyed check, so
    /// the key is cleared even if the screen closed.
    /// </summary>
    private void OnRandomLookReceived(object sender, EventArgs e)
    {
        World.RemoveLoadedAssetKey("RANDOM_CLICK");

        if (this == null)
        {
            return;
        }

        // The name is only replaced when one was requested, and the reply uses the same
        // ArrayList-or-string shape as OnNameGenerated. An empty list writes back the previous
        // suggestion.
        if (requestNewName)
        {
            if (sender is ArrayList)
            {
                ArrayList arr = (ArrayList)sender;
                if (arr.Count > 0)
                {
                    suggestedName = (string)arr[0];
                }
            }
            else if (sender is string)
            {
                suggestedName = (string)sender;
            }

            nameInput.text = suggestedName;
        }
        ApplySkillsToWorld();
        RefreshSelection();

        SetControlsEnabled(true);
    }

    /// <summary>
    /// Accepts 3 to 15 Unicode letters or digits and nothing else. For example, "Ab1" passes, while
    /// "ab" and "a b c" fail. Null fails.
    /// </summary>
    private bool IsValidName(string name)
    {
        if (name != null)
        {
            string regexp = "^[" + @"\p{L}\p{N}" + "]{" + 3 + "," + 15 + "}$";

            return (new Regex(regexp)).IsMatch(name);
        }
        return false;
    }

    /// <summary>
    /// Back closes the name dialog and restores the screen. Ok takes the name from the dialog and
    /// submits without asking again.
    /// </summary>
    private bool OnNameConfirmResult(object sender, EButton e)
    {
        if (e == EButton.Back)
        {
            UIDisableObject go = gameObject.GetComponent<UIDisableObject>();
            go.DisableElements(false);

            Destroy(confirmDialog);
        }

        if (e == EButton.Ok)
        {
            UIDisableObject go = gameObject.GetComponent<UIDisableObject>();
            go.DisableElements(false);

            if (sender != null)
            {
                HeroEditNameHandler deleting = (HeroEditNameHandler)sender;
                nameInput.text = deleting.GetName();
            }

            Destroy(confirmDialog);
            SubmitHero(false);
        }

        return true;
    }

    /// <summary>
    /// A server error only re-enables the screen. Success disables notifications, wipes saved prefs
    /// including the password, resets the plugin data and quits the app.
    /// </summary>
    private void OnCharacterDeleted(object sender, EventArgs e)
    {
        if (sender is ServerErrorResponse)
        {
            if (this != null)
                gameObject.GetComponent<UIDisableObject>().DisableElements(false);
            return;
        }
        World.SetNotificationsEnabled(false);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("password", string.Empty);
        PlayerPrefs.Save();
        World.Instance.SendMessage("ResetDataInPlugin");
        Application.Quit();
    }

    /// <summary>
    /// Back re-enables the screen unless an activity timer keeps it in busy mode. Ok on mgates
    /// deletes without a password. Elsewhere the MD5 hash of the typed password must equal the
    /// saved password. On a mismatch the error is shown in the dialog and false is returned.
    /// </summary>
    private bool OnDeleteConfirmResult(object sender, EButton e)
    {
        if (e == EButton.Back)
        {
            UIDisableObject go = gameObject.GetComponent<UIDisableObject>();
            if (!World.GetCharacter().IsAnyTimerRunning())
            {
                go.DisableElements(false);
            }

            Destroy(confirmDialog);
        }

        if (e == EButton.Ok)
        {
            if (StartupScreen.Connection.Data == ShareChannel.mgates)
            {
                ServerHandler.QueuePacketWithCallback(new DeletePlayerPacket(), this.OnCharacterDeleted);
                return true;
            }
            if (sender != null)
            {
                HeroDeleteHandler deleting = (HeroDeleteHandler)sender;
                string pass = deleting.GetPassword();
                string md5pass = World.ComputeMd5Hash(pass);
                string origpass = World.GetSavedPassword();
                if (origpass == md5pass)
                {
                    ServerHandler.QueuePacketWithCallback(new DeletePlayerPacket(), this.OnCharacterDeleted);
                }
                else
                {
                    string str = Locale.GetText(Locale.I.main_GENERAL_ERROR);
                    deleting.ShowError(str);
                    return false;
                }
            }

            Destroy(confirmDialog);
        }

        return true;
    }

    /// <summary>
    /// The name is validated first. With showdlg, a self-typed name, or any name on mgates, is sent
    /// directly. An unchanged server suggestion first opens a confirmation dialog, whose Ok path
    /// calls back here with showdlg false.
    /// </summary>
    private void SubmitHero(bool showdlg)
    {
        if (!IsValidName(nameInput.text))
        {
            Dlg.ShowDialogWindowNGUI(87);
            return;
        }

        if (showdlg)
        {
            if (suggestedName != nameInput.text || StartupScreen.Connection.Data == ShareChannel.mgates)
            {
                SendCreateHero();
            }
            else
            {
                UIDisableObject go = gameObject.GetComponent<UIDisableObject>();
                go.DisableElements(true);

                confirmDialog = World.CreateDialogSnapped("GUIInterface/GUIDlgNameConfirm", "GUIDlgNameConfirm", true, true);
                confirmDialog.GetComponent<HeroEditNameHandler>().Init(new ButtonResultHandler(OnNameConfirmResult), nameInput.text);
            }
        }
        else
        {
            SendCreateHero();
        }
    }

    /// <summary>
    /// All five bars share maxSkillValue as their maximum. Each label shows the raw value the bar
    /// displays.
    /// </summary>
    private void UpdateSkillBars()
    {
        attackBar.SetMaxValue(maxSkillValue);
        attackBar.SetValue(World.Instance.Character.GetSkill(SkillID.attack));
        luckBar.SetMaxValue(maxSkillValue);
        luckBar.SetValue(World.Instance.Character.GetSkill(SkillID.luck));
        defenceBar.SetMaxValue(maxSkillValue);
        defenceBar.SetValue(World.Instance.Character.GetSkill(SkillID.defence));
        agilityBar.SetMaxValue(maxSkillValue);
        agilityBar.SetValue(World.Instance.Character.GetSkill(SkillID.agility));
        healthBar.SetMaxValue(maxSkillValue);
        healthBar.SetValue(World.Instance.Character.GetSkill(SkillID.health));
        attackLabel.text = World.Instance.Character.GetSkill(SkillID.attack).ToString();
        luckLabel.text = World.Instance.Character.GetSkill(SkillID.luck).ToString();
        defenceLabel.text = World.Instance.Character.GetSkill(SkillID.defence).ToString();
        agilityLabel.text = World.Instance.Character.GetSkill(SkillID.agility).ToString();
        healthLabel.text = World.Instance.Character.GetSkill(SkillID.health).ToString();
    }

    /// <summary>
    /// Gathers the stored credentials and a referral. A referral containing the "IEQ" marker hides
    /// the invite field and is sent as-is. Otherwise the typed invite code is sent, unless it still
    /// equals the placeholder text.
    /// </summary>
    private void SendCreateHero()
    {
        World.Instance.m_SpinnerHandler.SetState("CreateHero", true);
        World.RegisterLoadedAssetKey("CreateHero");
        string currName = World.GetUserMail();
        string password = World.GetSavedPassword();
        string nick = World.GetGoogleAccountName();
        string invitation = NotificationPlugin.GetReferral();
        string invite = string.Empty;

        if (invitation == null)
            invitation = string.Empty;

        if (invitation != string.Empty && invitation.Contains("IEQ"))
        {
            if (m_InputInvite != null)
            {
                m_InputInvite.gameObject.SetActiveRecursively(false);
            }
        }
        else
        {
            invite = string.Empty;
            if (m_InputInvite != null)
            {
                invite = m_InputInvite.text;
            }
            if (invite == Locale.GetText(Locale.I.activity_WriteCode))
            {
                invite = string.Empty;
            }
        }

        // The account counts as guest when the account name equals the stored mail. For example,
        // both "a@b" gives true.
        bool guest = nick == currName;
        UIDisableObject go = gameObject.GetComponent<UIDisableObject>();
        // The screen stays disabled until OnHeroCreated, which re-enables it only on an error
        // reply.
        go.DisableElements(true);
        Packet hc = new RegisterPlayerPacket(nameInput.text, World.Instance.Character.CurrRace, World.Instance.Character.CurrGender, World.Instance.Character.GetPartValue(ETypePart.Head), World.Instance.Character.GetPartValue(ETypePart.Body), currName, password, guest, invitation, invite);
        ServerHandler.QueuePacketWithCallback(hc, new EventHandler(this.OnHeroCreated));
    }

    /// <summary>
    /// On success the same sender and arguments pass to the onComplete callback from Init. The
    /// screen itself is left disabled.
    /// </summary>
    private void OnHeroCreated(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }
        if (sender != null)
        {
            if (sender is ServerErrorResponse)
            {
                UIDisableObject go = gameObject.GetComponent<UIDisableObject>();
                go.DisableElements(false);
                return;
            }
        }

        if (onComplete != null)
        {
            onComplete(sender, e);
        }
    }
}
