/*
 * Runs a settings menu. Start copies the character's friendly flag and the notification, tooltip,
 * music and sound settings from World into named scene checkboxes and sliders. It also clones the
 * hidden blank template once for each configured language into langGrid. The handler methods
 * below, which this class never calls itself except through OnCloseSettings, write changes back to
 * World, PlayerPrefs or the server packet queue.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс управления главным меню.
/// </summary>
public class MainMenuHandler : MonoBehaviour
{
    #region Members

    /// <summary>
    /// Заголовок.
    /// </summary>
    public UILabel MenuHeader = null;

    /// <summary>
    /// Версия.
    /// </summary>
    public UILabel m_Version = null;

    /// <summary>
    /// Заготовка для выбора языка.
    /// </summary>
    public Transform blank;

    public UIGrid langGrid;

    public UICheckbox addFriends;

    #endregion

    # region ************** PRIVATE METHODS
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Parenting and hiding the template here, before Start runs AddLocale, keeps the original
        // out of the grid so that only its clones appear there.
        blank.parent = transform;
        blank.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        SetMenu();

        if (m_Version != null)
            m_Version.text = "version: " + ServerHandler.GetClientVersion();
    }

    void SetMenu()
    {
        addFriends.SetChecked(World.GetCharacter().IsFriendly, false);

        if (StartupScreen.Connection.Data == ShareChannel.mgates ||
            StartupScreen.Connection.Data == ShareChannel.ok)
        {
            // GameObject.Find only returns active objects and yields null otherwise, so every name
            // looked up in this method must exist and be active in the scene.
            GameObject.Find("ButtonLogin").SetActiveRecursively(false);
        }

        GameObject.Find("CheckBoxNotification").GetComponent<UICheckbox>().SetChecked(World.AreNotificationsEnabled());
        GameObject.Find("CheckBoxTooltips").GetComponent<UICheckbox>().SetChecked(World.TooltipsEnabled);
        GameObject.Find("CheckBoxMusic").GetComponent<UICheckbox>().SetChecked(World.isEnableMusic);
        GameObject.Find("CheckBoxSound").GetComponent<UICheckbox>().SetChecked(World.isEnableSFX);

        // World keeps volumes on a 0–100 scale and the slider uses 0–1, so 75 becomes 0.75; the
        // slider handlers multiply back by 100.
        GameObject.Find("SliderMusic").GetComponent<UISlider>().sliderValue = World.GetMusicVolume() / 100f;
        GameObject.Find("SliderSounds").GetComponent<UISlider>().sliderValue = World.GetFxVolume() / 100f;

        // Only language ids 0 to 39 are scanned, so an entry with id 40 or higher never gets a
        // checkbox.
        for (int i = 0; i < 40; i++)
        {
            if (GameConfig2.Languages.ContainsKey(i))
                AddLocale(i, GameConfig2.Languages[i]);
        }

        langGrid.repositionNow = true;
    }

    void AddLocale(int id, ServerLocale sloc)
    {
        var inst = (GameObject)Instantiate(blank.gameObject);
        // Padding positionInList to two digits turns 3 into "03MenuLocale", so names sort in list
        // order for positions 0 to 99.
        inst.name = sloc.positionInList.ToString().PadLeft(2, '0') + "MenuLocale";
        inst.transform.parent = langGrid.transform;
        inst.transform.localScale = Vector3.one;
        inst.transform.localPosition = Vector3.zero;

        var locCheck = inst.GetComponentInChildren<UICheckbox>();
        locCheck.GetComponentInChildren<UILabel>().text = sloc.locale;
        // Index carries the language id back to SetLanguageClick, which passes it to SetLanguage.
        locCheck.Index = id;
        // Only the checkbox of the active locale starts checked.
        locCheck.SetChecked(Locale.m_Locale == id, false);
    }

    void SetAddFriendsClick(bool _checked)
    {
        Packet addFriends = new ChangeFriendlyPacket(_checked);
        ServerHandler.QueuePacket(addFriends);
        // The local flag changes as soon as the packet is queued, without waiting for any reply.
        World.GetCharacter().IsFriendly = _checked;
    }

    void SetLanguageClick(UICheckbox sender)
    {
        SetLanguage(true, sender.Index);
    }

    void OnCloseSettings()
    {
        Destroy(GameObject.Find(ScreenOptions.GetLoginScreenName()));
    }

    void SetLanguage(bool whithInit, int lngId)
    {
        if (World.UseDebugLog)
            Debug.LogWarning(lngId);

        // Choosing the language that is already active does nothing, and so does a call with
        // whithInit false.
        if (whithInit && Locale.m_Locale != lngId)
        {
            Locale.m_Locale = lngId;

            // m_Locale is assigned before InitLocale runs, so if InitLocale returns false the new
            // id stays in memory but is neither saved nor sent.
            if (Locale.InitLocale())
            {
                PlayerPrefs.SetInt("Locale", lngId);
                PlayerPrefs.Save();

                Packet localeUpdate =
                    new SetLocalePacket(Locale.GetCurrentLocaleShortDescription());

                ServerHandler.QueuePacket(localeUpdate);

                World.Instance.UpdateLocale();
            }
        }
    }

    void OnCloseEMessageBox(object sender, System.EventArgs e)
    {
        if (sender != null)
        {
            // The cast throws unless sender is a string.
            var link = (string)sender;
            World.Instance.StartCoroutineByName("LoadLocaleByLink", link);
        }
    }

    void NotificationClick(bool isChecked)
    {
        World.SetNotificationsEnabled(isChecked);
    }

    void TooltipClick(bool isChecked)
    {
        World.SetTooltipsEnabled(isChecked);

        if (World.Instance.m_UIRoot != null)
            World.Instance.m_UIRoot.BroadcastMessage("ShowTooltip", isChecked);
    }

    void MusicClick(bool isChecked)
    {
        World.SetMusicEnabled(isChecked);
    }

    void SoundsClick(bool isChecked)
    {
        World.SetSfxEnabled(isChecked);
    }

    void OnSliderChangeMusic(UISlider slider)
    {
        World.SetMusicVolume(slider.sliderValue * 100f);
    }

    void OnSliderChangeSounds(UISlider slider)
    {
        World.SetFxVolume(slider.sliderValue * 100f);
    }

    void HelpClick()
    {
        GUIHelpHandler.m_step = 0;
        World.CreateDialogSnapped("GUIInterface/GUIHelp", ScreenOptions.GetHelpScreenName(), true, true);
    }

    void LoginClick()
    {
        OnCloseSettings();

        var obj = World.CreateDialogSnapped("GUIInterface/GUIDlgPassChange", ScreenOptions.GetPassChangeScreenName(), true, true);
    }

    /// <summary>
    /// Called when [global key click].
    /// </summary>
    /// <param name="key">The key.</param>
    void OnGlobalKeyClick(KeyCode key)
    {
        // Any global key closes the settings menu.
        OnCloseSettings();
    }

    #endregion
}
