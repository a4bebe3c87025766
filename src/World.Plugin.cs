/*
 * Bridges the game to the Android side and holds small shared helpers. Most calls go through
 * `CloneManager`, a static Java class handle; each is skipped when it is null, and the fallback
 * default is returned instead. The file also covers regex input checks, button sounds, touch-to-UI
 * coordinate conversion, purchase confirmation through `ServerHandler`, and coroutines that poll
 * screen state once a second or send a packet every 20 seconds.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public partial class World : MonoBehaviour
{
    /// <summary>
    /// Gets the Android application through `UnityPlayer.currentActivity`, asks `AccountManager`
    /// for accounts of type "com.google", and returns the `name` of the first one, or an empty
    /// string when there are none.
    /// </summary>
    internal static string GetGoogleAccountName()
    {
        using (var accountManager = new AndroidJavaClass("android.accounts.AccountManager"))
        {
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                var application = currentActivity.Call<AndroidJavaObject>("getApplication");

                var manager = accountManager.CallStatic<AndroidJavaObject>("get", application);
                var accounts = manager.Call<AndroidJavaObject>("getAccountsByType", "com.google");
                var accountList = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(accounts.GetRawObject());

                if (accountList.Length > 0)
                {
                    return accountList[0].Get<string>("name");
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Falls back in a fixed order: the saved "user_mail" preference, then the first Google account
    /// name, then `ServerHandler.GetDefaultToken()`.
    /// </summary>
    internal static string GetUserMail()
    {
        string rlt = PlayerPrefs.GetString("user_mail", string.Empty);

        // A preference that holds only whitespace counts as missing, so the Google account is
        // tried next.
        if (rlt.Trim() != string.Empty)
        {
            return rlt;
        }

        rlt = GetGoogleAccountName();

        if (rlt != string.Empty)
        {
            return rlt;
        }

        return ServerHandler.GetDefaultToken();
    }

    /// <summary>
    /// The `+` requires at least one character, so an empty password fails here.
    /// </summary>
    internal static bool IsAlphanumericPassword(string pass)
    {
        // Alphanumeric Pattern:
        // "^[A-Za-z0-9]+$"

        return Regex.IsMatch(pass, "^[A-Za-z0-9]+$");

    }

    //chars only
    public static bool IsAlpha(string input)
    {
        // Matches any character outside the allowed set and negates the result, so an empty string
        // returns true.
        System.Text.RegularExpressions.Regex RegexAlpha = new System.Text.RegularExpressions.Regex("[^a-zA-Z]");
        return !RegexAlpha.IsMatch(input);
    }

    //chars and numbers
    public static bool IsAlphaNumeric(string input)
    {
        System.Text.RegularExpressions.Regex RegexAlphaNumeric = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9]");
        return !RegexAlphaNumeric.IsMatch(input);
    }

    //chars, numbers, and underscores
    public static bool IsAlphaNumericWithUnderscores(string input)
    {
        System.Text.RegularExpressions.Regex RegexAlphaNumericWithUnderscores = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9_*]");
        return !RegexAlphaNumericWithUnderscores.IsMatch(input);
    }

    public static string MakeAlphaNumericWithUnderscores(string input)
    {
        // Deletes every run of characters outside letters, digits and underscore; for example "a-b
        // c" becomes "abc".
        System.Text.RegularExpressions.Regex RegexAlphaNumericWithUnderscores = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9_]*");
        return RegexAlphaNumericWithUnderscores.Replace(input, "");
    }

    public static bool ContainsSpaces(string input)
    {
        System.Text.RegularExpressions.Regex RegexAlphaNumericWithUnderscores = new System.Text.RegularExpressions.Regex("[\\s*]");
        return RegexAlphaNumericWithUnderscores.IsMatch(input);
    }

    /// <summary>
    /// Passes the count and the current character's `m_UserID` to the Java side; the returned bool
    /// is discarded.
    /// </summary>
    public static void InAppBuyShrooms(int shr_count)
    {
        if (CloneManager != null)
        {
            string name = World.Instance.Character.m_UserID;
            CloneManager.CallStatic<bool>("ShroomsPurchase", shr_count, name);
        }
    }

    /// <summary>
    /// Stores the new password first, so it is saved even when no login follows.
    /// </summary>
    public void OnGetNewPass(string newPass)
    {
        PlayerPrefs.SetString("password", newPass);
        PlayerPrefs.Save();

        // Logs in automatically only on the init screen and only with a non-blank password, after
        // removing dialog 666.
        if (World.GetCurrentScreen() == EScreenID.init && newPass.Trim() != string.Empty)
        {
            Dlg.RemoveDialog(666);
            (World.GetCurrentScreenBase() as StartupScreen).LoginWithPassword(newPass, null);
        }

        // Clears the pending password on the Java side, so a later `CheckNewPass` does not apply
        // it again.
        if (CloneManager != null)
        {
            CloneManager.CallStatic("ClearNewPass");
        }
    }

    /// <summary>
    /// Pulls a pending password from the Java side and saves it only when it is non-empty; no login
    /// is started here.
    /// </summary>
    public void CheckNewPass()
    {
        string newPass = string.Empty;

        if (CloneManager != null)
        {
            newPass = CloneManager.CallStatic<string>("GetNewPass");
        }

        if (newPass != string.Empty)
        {
            PlayerPrefs.SetString("password", newPass);
            PlayerPrefs.Save();
        }
    }

    public static long GetFreeMemory()
    {
        // Returned unchanged when `CloneManager` is null.
        long rlt = 100;

        if (CloneManager != null)
        {
            rlt = CloneManager.CallStatic<long>("GetFreeMemory");
        }

        return rlt;
    }

    private int GetZeroValue()
    {
        return 0;
    }

    public static string OpenUrl(string url, string method, string[] _params)
    {
        string rlt = string.Empty;

        if (CloneManager != null)
        {
            rlt = CloneManager.CallStatic<string>("openUrl", url, method, _params);
        }

        return rlt;
    }

    public static void LowMemory()
    {
        if (CloneManager != null)
        {
            CloneManager.CallStatic<long>("LowMemory");
        }
    }

    public static void OpenMarket()
    {
        if (CloneManager != null)
        {
            CloneManager.CallStatic("OpenMarket");
        }
    }

    /// <summary>
    /// `param` is not used; the handler only shows a localized notice dialog with window id 1468.
    /// </summary>
    public void OnLowMemory(string param)
    {
         Dlg.ShowDialogWindowNGUI(new WrapWndParams
        {
            IconName = "ib_notice",
            Message = Locale.GetText(1467),
            Caption = Locale.GetText(1468),
            sound = EDialogSound.ui_negative,
            WindowId = 1468
        });
    }

    public void UpdateLocale()
    {
        if (m_UIAnchor != null)
        {
            // `DontRequireReceiver` lets children without an `UpdateLocale` method be skipped
            // without an error.
            m_UIAnchor.BroadcastMessage("UpdateLocale", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnRedirectUrl(string url)
    {
        // Unity's overloaded equality makes `this != null` false once this component is destroyed,
        // so the call is skipped then.
        if (this != null && SocialPlugin.currentSocial != null)
        {
            SocialPlugin.currentSocial.OnRedirectUrl(url);
        }
    }

    internal void StartCheckPurchases()
    {
        if (CloneManager != null)
        {
            CloneManager.CallStatic("StartCheckPurchases");
        }
    }

    public void checkPurchaseInApp3(string str)
    {
        // Expects exactly two newline-separated parts; "a\nb" builds the packet with "a" and "b",
        // while one or three parts are ignored.
        string[] temp = str.Split('\n');
        if (temp.Length == 2)
        {
            Packet p = new BuyShroomsMarketV3Packet(temp[0], temp[1]);
            ServerHandler.QueuePacketWithCallback(p, OnPurchaseTokenResult);
        }
    }

    private void OnPurchaseTokenResult(object sender, System.EventArgs e)
    {
        if (sender == null || this == null)
        {
            return;
        }

        // The server reply arrives as `sender`, a dictionary.
        var dict = (Dictionary<string, object>)sender;
        if (dict.ContainsKey("token"))
        {
            var token = dict["token"].ToString();

            // Consumes the purchase on the Java side only when a token is present and "result" is
            // true.
            if (dict.ContainsKey("result") && (bool)dict["result"])
            {
                if (CloneManager != null)
                {
                    CloneManager.CallStatic("consume", token);
                }
            }
        }
    }

	/// <summary>
	/// All the work runs before the first yield: `CheckAllResources` writes into the `TextHolder2`
	/// held in `m_Params`, then the callback receives the same wrapper.
	/// </summary>
	IEnumerator waitForLoad(object state)
	{
		var wrp = (WrapAssignDelegate)state;
		TextHolder2 res = (TextHolder2)wrp.m_Params;
		ResourcesProc.CheckAllResources(out res.Text);
		if(wrp!=null && wrp.Callback!=null)
			wrp.Callback(null,wrp);
		yield return 0;
	}

    public void PlayButtonSound1(object sender)
    {
        if (World.FartsSoundEnabled)
        {
            // `Random.Range` with ints excludes the maximum, so the names run from "fart01" to
            // "fart08".
            World.PlayFartFx("fart0" + Random.Range(1, 9).ToString());
        }
        else
        {
            World.PlayFx("ui_click");
        }
    }

    static public void PlayButtonSound(object sender)
    {
        if (Instance != null)
        {
            Instance.PlayButtonSound1(sender);
        }
    }

    public static Vector2 GetTouchPosition()
    {
        // Divides the world point by the UI root's x scale to get UI units.
        var touchPost = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition) / Instance.m_UIRoot.transform.localScale.x;
        var result = Vector2.zero;

        // Moves the origin by 400 and flips y around 240; a UI point of (100, 50) becomes (500,
        // 190).
        result.x = touchPost.x + 400;
        result.y = 240 - touchPost.y;

        return result;
    }

    public static Vector3 GetTouchPositionV3()
    {
        var touchPost = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition) / Instance.m_UIRoot.transform.localScale.x;
        return touchPost;
    }

    /// <summary>
    /// Loops until the coroutine is stopped, queuing a `BlankPacket` and then waiting 20 seconds.
    /// </summary>
    IEnumerator CheckBalance()
    {
        while (true)
        {
            if(World.UseDebugLog)
            {
                Debug.LogWarning("CheckBalance >>>>>>>>>>>>>>>  PacketBlank");
            }
            Packet pkt = new BlankPacket();
            ServerHandler.QueuePacket(pkt);

            yield return new WaitForSeconds(20);
        }
    }

    /// <summary>
    /// Waits a second before each check, so the dialog appears at least one second after start, and
    /// only on the village or mansion screen.
    /// </summary>
    private IEnumerator WaitForBaseAndShowClone()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            EScreenID curScreen = World.GetCurrentScreen();
            if (curScreen == EScreenID.village || curScreen == EScreenID.mansion)
            {
                ShowCloneDialog();
                break;
            }
        }

        yield return 0;
    }

    /// <summary>
    /// Leaves a non-dragon screen first unless the dragon is dead, waits for a base screen or the
    /// end of the intro timer, shows the outro, then handles the reward or the loss.
    /// </summary>
    IEnumerator DragonBattleFinished(DragonResult pkt)
    {

        EScreenID curScreen = World.GetCurrentScreen();

        bool isDragonBattleMap = curScreen == EScreenID.game_dragon;
        if (!isDragonBattleMap && !DragonMapHandler.IsDragonDead)
        {
            World.GoBackScreen();
        }

        bool isInBase = false;

        //check current screen if user is still in dragon battle map
        while (!isInBase)
        {
            curScreen = World.GetCurrentScreen();
            isInBase = curScreen == EScreenID.village || curScreen == EScreenID.mansion;

            // On the dragon map the wait ends as soon as the intro timer reaches zero, even though
            // no base screen has been reached.
            if (isDragonBattleMap && World.GetDragonIntroTimer() == 0)
            {
                break;
            }

            yield return new WaitForSeconds(1f);
        }

        GameObject dargonOutroObject = World.CreateDialog("GUIInterface/GUIDragonOutro", ScreenOptions.DragonOutro(), false);
        DragonOutroHandler dragonOutroHandler = dargonOutroObject.GetComponent<DragonOutroHandler>();
        dragonOutroHandler.Init(pkt.Kind == EKind.DRAGON_WIN);

        Vector3 v3 = dargonOutroObject.transform.localPosition;
        v3.z = -100;
        dargonOutroObject.transform.localPosition = v3;

        // Polls every 2 seconds until the outro handler is destroyed; Unity's null check turns
        // true then.
        while (dragonOutroHandler != null)
        {
            yield return new WaitForSeconds(2);
        }

        if(isDragonBattleMap)
        {
            //destroy dragon battle map
            World.GoBackScreen();
        }

        // A player item refresh is requested only when the current user is the "first_place_id"
        // winner, but the reward is shown to every winner.
        if(pkt.Kind == EKind.DRAGON_WIN && pkt.m_table.ContainsKey("dragon_id"))
        {
            int winnerUserId = 0;
            if(pkt.m_table.ContainsKey("first_place_id"))
            {
                winnerUserId = (int)pkt.m_table["first_place_id"];
                if(World.GetCharacter().m_UserID_int == winnerUserId)
                    ServerHandler.QueuePacket(new PlayerItemsPacket());
            }

            ShowDragonReward(pkt.m_table);
        }

        // A loss only shows dialog 249.
        if(pkt.Kind == EKind.DRAGON_LOSE)
        {
            Dlg.ShowDialogWindowNGUI(249);
        }

        yield return 0;
    }
}
