/*
 * Fills the post-battle arena dialog from the static BattleLog: the header, both players' panels
 * and damage, reward icons and the action buttons. ArenaBattleFieldHandler sets log and
 * fromInfBoard before creating this dialog, so Start can call Init right away. Init must run
 * ShowHeader first, because the saved-resources row and the button layout depend on the winner it
 * stores. Reward rows reuse one template icon and label for the first entry and clone them for
 * each further entry. The button handlers leave either by changing screens or by destroying the
 * battle screen behind the dialog.
 */
using UnityEngine;

public class ArenaDebriefingHandler : MonoBehaviour
{

    public UILabel lblHeader;

    public UILabel lblHeroName;
    public UILabel lblHeroLvlRace;
    public UISprite heroAvaBg;
    public UITexture heroAvaTexture;

    public UILabel lblOppName;
    public UILabel lblOppLvlRace;
    public UISprite oppAvaBg;
    public UITexture oppAvaTexture;

    public Transform trSave;
    public UILabel lblRevard;
    public UILabel labelResult;
    public UILabel labelTrSave;
    public UILabel labelDmgHero;
    public UILabel labelDmgOpp;

    public SkillHandlerDebriefing skillsHero;
    public SkillHandlerDebriefing skillsOpp;

    /// <summary>
    /// Set by ShowHeader. CreateResourceIconSave and CreateButtons read it later.
    /// </summary>
    private EWinner winner;
    private int oppUserID = 0;
    /// <summary>
    /// Whoever is shown on the opponent side. CreateButtons checks its race to detect a zombie
    /// fight.
    /// </summary>
    private CharacterInfo opp_info;

    public UIButtonColored buttonArena;
    public UIButtonColored buttonVillage;
    public UIButtonColored buttonBack;
    public UIButtonColored buttonMsg;

    public static BattleLog log = null;
    public static bool fromInfBoard = false;

    /// <summary>
    /// The battle screen's transform, assigned right after this dialog is created. Destroying it
    /// also destroys this dialog through the battle screen's OnDestroy.
    /// </summary>
    public Transform arenaObj = null;

    public Transform ResultGroup = null;
    public UISprite resultSprite = null;
    public UILabel resultLabel = null;

    public Transform TrSaveGroup = null;
    public UISprite trSaveSprite = null;
    public UILabel trSaveLabel = null;

    /// <summary>
    /// Counters that prefix cloned reward objects' names with increasing numbers.
    /// </summary>
    private int names2 = 2;
    private int names3 = 2;

    /// <summary>
    /// Init runs only when a log was provided. In the tutorial, UIDisableObject is asked to disable
    /// elements.
    /// </summary>
    void Start()
    {
        if (log != null)
            Init();
        if (World.GetCharacter().InTutorial)
        {
            gameObject.GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
        }
    }

    /// <summary>
    /// The local character always occupies the hero panel, whichever side they fought on. The
    /// header is set first because the icon rows and buttons below read winner.
    /// </summary>
    internal void Init()
    {
        ShowHeader(log.winner);

        // wall_defence always goes to the log's opponent, on whichever panel that player appears.
        // The damage labels swap, so labelDmgHero shows OppoDamage when the local player is the
        // log's hero.
        if (log.Hero_info.m_UserID == World.Instance.Character.m_UserID)
        {
            ShowMyInfo(log.Hero_info, 0);
            ShowOppInfo(log.Opponent_info, log.wall_defence);
            labelDmgHero.text = log.OppoDamage.ToString();
            labelDmgOpp.text = log.HeroDamage.ToString();
            oppUserID = log.Opponent_info.m_UserID_int;
        }
        else
        {
            ShowMyInfo(log.Opponent_info, log.wall_defence);
            ShowOppInfo(log.Hero_info, 0);
            labelDmgHero.text = log.HeroDamage.ToString();
            labelDmgOpp.text = log.OppoDamage.ToString();
            oppUserID = log.Hero_info.m_UserID_int;
        }

        CreateResourceIconSave(log);

        CreateResourceIconResult(log);

        CreateButtons();
    }

    /// <summary>
    /// The level line joins a localized prefix, the level and the race name with spaces.
    /// </summary>
    void ShowMyInfo(CharacterInfo player, int wall_defence)
    {
        skillsHero.Init(player, wall_defence);
        lblHeroName.text = player.GetPlayerName();
        lblHeroLvlRace.text = Locale.GetText(624) + " " + player.GetLevel() + " " + World.GetRaceName(player.CurrRace);
        heroAvaBg.color = ColorManager.GetRaceColor(player.CurrRace);
        heroAvaTexture.TextureName = player.GetAvatarName();
    }

    void ShowOppInfo(CharacterInfo player, int wall_defence)
    {
        opp_info = player;
        skillsOpp.Init(player, wall_defence);
        lblOppName.text = player.GetPlayerName();
        lblOppLvlRace.text = Locale.GetText(624) + " " + player.GetLevel() + " " + World.GetRaceName(player.CurrRace);
        oppAvaBg.color = ColorManager.GetRaceColor(player.CurrRace);
        oppAvaTexture.TextureName = player.GetAvatarName();
    }

    void ShowTrSave()
    {
        if (winner == EWinner.opponent)
        {
            labelTrSave.text = "[t:i_gold] [e9b93d]" + log.save_money1.ToString() + "[-]" +
            			" [t:i_shroo] [dc66c2]" + log.save_money2.ToString()+"[-]" + 
							" [t:i_token] [e9b93d]" + log.save_money4.ToString() + "[-]";
        }
        else
        {
            trSave.gameObject.SetActiveRecursively(false);
        }
    }

    void ShowHeader(EWinner userWin)
    {
        winner = userWin;
        // The EWinner value itself serves as the header's locale ID.
        lblHeader.LocaleID = (int)userWin;
    }

    void ShowResultLabel(FightResult res)
    {
        string str = string.Empty;
        if (winner == EWinner.user)
        {
            if (res.gold < 0)
                res.gold *= -1;
            if (res.shrooms < 0)
                res.shrooms *= -1;
            if (res.minions < 0)
                res.minions *= -1;
            if (res.money4 < 0)
                res.money4 *= -1;
        }
        str += "[t:i_gold] " + ColorManager.GetColorNGUI(EColor.gold) + World.GetText(res.gold) + "[-] ";
        str += "[t:i_shroo] " + ColorManager.GetColorNGUI(EColor.shrooms) + World.GetText(res.shrooms) + "[-]";
        if (res.money4 > 0)
            str += " [t:i_token] " + ColorManager.GetColorNGUI(EColor.gold) + World.GetText(res.money4) + "[-]";
        if (res.minions > 0)
            str += " [t:i_minions] " + ColorManager.GetColorNGUI(EColor.minions) + World.GetText(res.minions) + "[-]";
        if (res.exp > 0 && winner != EWinner.opponent)
            str += " [t:i_exper] " + ColorManager.GetColorNGUI(EColor.white) + World.GetText(res.exp) + "[-]";
        
        labelResult.text = str;
    }

    /// <summary>
    /// In the tutorial, only Back (from the info board) or only Village is shown. Outside it, a win
    /// from the board hides Arena and Village, and a loss to a zombie shows only Back and returns
    /// before the group is repositioned. Other losses from the board turn Arena into Revenge and
    /// Village into Back. Without the board, Back is hidden.
    /// </summary>
    void CreateButtons()
    {
        if (World.GetCharacter().InTutorial)
        {
            if (fromInfBoard)
            {
                buttonArena.gameObject.SetActiveRecursively(false);
                buttonVillage.gameObject.SetActiveRecursively(false);
                buttonBack.gameObject.SetActiveRecursively(true);
                buttonMsg.gameObject.SetActiveRecursively(false);
            }
            else
            {
                buttonArena.gameObject.SetActiveRecursively(false);
                buttonVillage.gameObject.SetActiveRecursively(true);
                buttonBack.gameObject.SetActiveRecursively(false);
                buttonMsg.gameObject.SetActiveRecursively(false);
            }
            buttonBack.transform.parent.GetComponent<UIButtonsGroup>().repositionNow = true;
            return;
        }

        if (fromInfBoard)
        {
            if (winner == EWinner.user)
            {
                buttonArena.gameObject.SetActiveRecursively(false);
                buttonVillage.gameObject.SetActiveRecursively(false);
            }
            else
            {
                if (opp_info != null && opp_info.CurrRace == ERace.zombie)
                {
                    buttonArena.gameObject.SetActiveRecursively(false);
                    buttonVillage.gameObject.SetActiveRecursively(false);
                    buttonBack.gameObject.SetActiveRecursively(true);
                    return;
                }
                else
                {
                    // The buttons are relabelled and their UIButtonMessage targets are redirected,
                    // so the same objects call OnRevengeClick and OnBackClick.
                    buttonBack.gameObject.SetActiveRecursively(false);
                    buttonArena.GetComponentInChildren<UILabel>().LocaleID = 1025;
                    buttonArena.GetComponentInChildren<UIButtonMessage>().functionName = "OnRevengeClick";

                    buttonVillage.GetComponentInChildren<UILabel>().LocaleID = 615;
                    buttonVillage.GetComponentInChildren<UIButtonMessage>().functionName = "OnBackClick";
                }
            }
        }
        else
            buttonBack.gameObject.SetActiveRecursively(false);

        buttonBack.transform.parent.GetComponent<UIButtonsGroup>().repositionNow = true;
    }

    /// <summary>
    /// Each click handler disables its button first, which blocks a second click while the screen
    /// change runs.
    /// </summary>
    void OnArenaClick(GameObject sender)
    {
        sender.GetComponent<UIButtonColored>().IsEnable = false;

        World.GoBackScreen();
        Destroy(this.gameObject);
    }

    void OnVillageClick(GameObject sender)
    {
        sender.GetComponent<UIButtonColored>().IsEnable = false;

        PointData doss = new PointData();
        // Opens the village with point 0 in the passed PointData.
        doss.point = 0;
        World.AssignScreen(EScreenID.village, null, doss);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Destroys the battle screen. Its OnDestroy sends MoveToForward to the return target and
    /// destroys this dialog.
    /// </summary>
    void OnBackClick(GameObject sender)
    {
        sender.GetComponent<UIButtonColored>().IsEnable = false;

        Destroy(arenaObj.gameObject);
    }

    /// <summary>
    /// Sets ArenaHandler's static search fields to the opponent's displayed name before switching
    /// to the arena screen, then removes the battle screen if it is still linked.
    /// </summary>
    void OnRevengeClick()
    {
        ArenaHandler.AutoSearchByName = true;
        ArenaHandler.AutoSearchName = lblOppName.text;

        World.GoToScreenWithData(EScreenID.arena, new ScreenState());
        if (arenaObj != null)
        {
            Destroy(arenaObj.gameObject);
        }
    }

    void OnMsgClick()
    {
        GameObject go_friends = World.CreateDialogSnapped("GUIInterface/GUIChatMessage", ScreenOptions.GetEquipWindowLayer(), true, true);
        if (go_friends == null)
            return;

        // The chat dialog is moved 10 units along z. It is opened for the opponent's user ID and
        // name with player info locked.
        Vector3 zPos = go_friends.transform.localPosition; zPos.z -= 10; go_friends.transform.localPosition = zPos;

        GUIChatMessageHandler scr = go_friends.GetComponent<GUIChatMessageHandler>();
        if (scr == null)
            return;

        scr.Init(oppUserID, lblOppName.text, true);
        scr.lockPlayerInfo = true;
    }

    /// <summary>
    /// Shows the absolute value of each resource, so a loss of 50 gold appears as 50. Only positive
    /// amounts get an icon, in the order gold, shrooms, token, minions, experience. str only marks
    /// that one icon has been placed: the first positive amount fills the template and later ones
    /// are cloned. For example, gold -50 and exp 10 on a win give the template " 50 " plus one
    /// cloned experience pair. If every amount is zero, the template keeps its original content.
    /// </summary>
    void CreateResourceIconResult(BattleLog log) 
    {
        FightResult resFight = log.fResult;
        string str = string.Empty;
        if (resFight.gold < 0)
            resFight.gold *= -1;
        if (resFight.shrooms < 0)
            resFight.shrooms *= -1;
        if (resFight.minions < 0)
            resFight.minions *= -1;
        if (resFight.money4 < 0)
            resFight.money4 *= -1;
        if (resFight.gold > 0)
        {
            CreateSprite2("i_gold", World.GetText(resFight.gold), ColorManager.GetColor(EColor.gold),
                str != string.Empty);
            str +="1";
        }
        if (resFight.shrooms > 0)
        {
            CreateSprite2("i_shroo", World.GetText(resFight.shrooms), ColorManager.GetColor(EColor.shrooms), 
                            str != string.Empty);
            str += "1";
        }
        if (resFight.money4 > 0)
        {
            CreateSprite2("i_token", World.GetText(resFight.money4), ColorManager.GetColor(EColor.gold),
                            str != string.Empty);
            str += "1";
        }
        if (resFight.minions > 0)
        {
            CreateSprite2("i_minions", World.GetText(resFight.minions), ColorManager.GetColor(EColor.minions),
                            str != string.Empty);
            str += "1";
        }
        // Experience is left out when the opponent won.
        if (resFight.exp > 0 && log.winner != EWinner.opponent)
        {
            CreateSprite2("i_exper", World.GetText(resFight.exp), ColorManager.GetColor(EColor.white),
                            str != string.Empty);
            str += "1";
        }
    }

    /// <summary>
    /// Pads the text with spaces. When _create is false, the existing template sprite and label are
    /// filled; when it is true, both are cloned under ResultGroup, with scale 36 for the icon, 20
    /// for the label and z -1 for the label. The group is repositioned either way.
    /// </summary>
    void CreateSprite2(string icon, string str, Color color, bool _create)
    {
        str = " " + str + " ";
        if (_create == false)
        {
            resultSprite.spriteName = icon;
            resultLabel.text = str;
            resultLabel.color = color;
            ResultGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
            return;
        }

        {
            GameObject gObj = Instantiate(resultSprite.gameObject) as GameObject;
            // names2 starts at 2, so the first cloned pair is prefixed 3 and 4, the next 5 and 6.
            gObj.name = (++names2) + gObj.name;
            gObj.GetComponent<UISprite>().spriteName = icon;
            gObj.transform.parent = ResultGroup.transform;
            gObj.transform.localScale = new Vector3(36, 36, 0);
            gObj.transform.localPosition = new Vector3(0, 0, 0);

            GameObject gs = Instantiate(resultLabel.gameObject) as GameObject;
            gs.name = (++names2) + gs.name;
            gs.transform.parent = ResultGroup.transform;
            gs.transform.localScale = new Vector3(20, 20, 0);
			gs.transform.localPosition = new Vector3(0, 0, -1);
            gs.GetComponent<UILabel>().text = str;
            gs.GetComponent<UILabel>().color = color;
            ResultGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
        }
    }

    /// <summary>
    /// Only when the opponent won: gold fills the template and shrooms and token are cloned, even
    /// if their amounts are zero. Otherwise the whole saved row is hidden.
    /// </summary>
    void CreateResourceIconSave(BattleLog log)
    {
        if (winner == EWinner.opponent)
        {
            CreateSprite3("i_gold", World.GetText(log.save_money1), ColorManager.GetColor(EColor.gold), false);

            CreateSprite3("i_shroo", World.GetText(log.save_money2), ColorManager.GetColor(EColor.shrooms), true);

            CreateSprite3("i_token", World.GetText(log.save_money4), ColorManager.GetColor(EColor.gold), true);
        }
        else
        {
            trSave.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Same template-or-clone layout as CreateSprite2, but for the saved-resources group with its
    /// own names3 counter.
    /// </summary>
    void CreateSprite3(string icon, string str, Color color, bool _create)
    {
        str = " " + str + " ";
        if (_create == false)
        {
            trSaveSprite.spriteName = icon;
            trSaveLabel.text = str;
            trSaveLabel.color = color;
            TrSaveGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
            return;
        }

        {
            GameObject gObj = Instantiate(trSaveSprite.gameObject) as GameObject;
            gObj.name = (++names3) + gObj.name;
            gObj.GetComponent<UISprite>().spriteName = icon;
            gObj.transform.parent = TrSaveGroup.transform;
            gObj.transform.localScale = new Vector3(36, 36, 0);
            gObj.transform.localPosition = new Vector3(0, 0, 0);

            GameObject gs = Instantiate(trSaveLabel.gameObject) as GameObject;
            gs.name = (++names3) + gs.name;
            gs.transform.parent = TrSaveGroup.transform;
            gs.transform.localScale = new Vector3(20, 20, 0);
			gs.transform.localPosition = new Vector3(0, 0, -1);
            gs.GetComponent<UILabel>().text = str;
            gs.GetComponent<UILabel>().color = color;
            TrSaveGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
        }
    }
}
