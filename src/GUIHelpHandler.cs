/*
 * Drives an in-game help screen that shows one of three panels: a grid of help topics, a single
 * topic page with icon, title and body text, or a credits page. Start opens the topic stored in
 * the static m_step. After that, a grid click or any call to OpenHelpWindow picks a panel through
 * one large switch and pushes the opened id on historyStack. OnBackClick and OnMoreClick walk that
 * stack and treat m_step as its bottom; Back closes the window when m_step is on top. The topic
 * grid is built lazily from a hidden template the first time id 0 is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIHelpHandler : MonoBehaviour
{
    /// <summary>
    /// Template row for the topic grid; Awake hides it and AddItem clones it, so the template
    /// itself never appears in the grid.
    /// </summary>
    public Transform helpForm;

    public Transform allHelpWnd;
    public Transform custHelpWnd;
    public Transform credHelpWnd;

    public Transform creditsLineTexture;
    public Transform creditsLineText;
    public Transform creditsTable;

    public UIGrid helpGrid;

    public UITexture custIcon;
    public UILabel custLabel;
    public UILabel custText;
    public UIDraggablePanel custPanel;
    public UITable custTable;

    /// <summary>
    /// Button set shown on every page except when the starting topic m_step is on screen and is not
    /// the grid.
    /// </summary>
    public Transform buttonsBack;

    /// <summary>
    /// Alternate button set, shown only while the starting topic m_step is on screen and m_step is
    /// nonzero.
    /// </summary>
    public Transform buttonsMoreBack;

    public UILabel creditsLbl1;
    public UILabel creditsLbl2;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is true from an instance's Awake until its
    /// destruction.
    /// </summary>
    internal static bool isActive = false;
    private int currStep;
    private bool isGridFilled = false;
    /// <summary>
    /// Ids opened so far, newest on top; OpenHelpWindow pushes, and the back and more handlers pop.
    /// </summary>
    private Stack<HelpStep> historyStack;

    /// <summary>
    /// Running index used to name grid clones in creation order.
    /// </summary>
    private int itemCounter = 0;


    public GUIHelpHandler()
    {
        this.historyStack = new Stack<HelpStep>();
    }

    /// <summary>
    /// Topic opened by Start; the back and more handlers treat it as the bottom of the history.
    /// </summary>
    static public int m_step = 0;

    void Awake()
    {
        isActive = true;
        var ih = helpForm.GetComponent<GUIHelpItemHandler>();
        // The font is set on the template before any cloning, so the clones made by AddItem carry
        // it too.
        ih.label.font = World.GetFontComponent();

        helpForm.parent = this.transform;
        // Keeps the template hidden under this object; AddItem activates each clone on its own.
        helpForm.gameObject.SetActiveRecursively(false);
    }

    private void Start()
    {
        // The grid is filled lazily by the first OpenHelpWindow(0), not here.
        isGridFilled = false;
        OpenHelpWindow(m_step);
    }

    private void OnHelpBtnClick(GameObject sender)
    {
        // The clicked object is a child of the grid row, so the row's handler and its helpID are
        // read from the parent.
        var hitem = sender.transform.parent.GetComponent<GUIHelpItemHandler>();
        OpenHelpWindow(hitem.helpID);
    }

    void OnDestroy()
    {
        isActive = false;
    }


    /// <summary>
    /// Adds the topic rows in display order. The third argument is the id OpenHelpWindow receives
    /// when that row is clicked, and each one used here has a case in its switch. Setting
    /// isGridFilled keeps a later visit to id 0 from adding duplicate rows.
    /// </summary>
    void FillGrid()
    {
        AddItem("ib_place", 1414, 1);
        AddItem("ib_help", 1415, 2);
        AddItem("ib_shr_find", 1416, 3);
        AddItem("ib_gold", 1417, 4);
        AddItem("ib_token", 1418, 5);
        AddItem("ib_level", 1419, 6);
        AddItem("ib_energy", 1420, 7);
        AddItem("ib_skill", 1421, 8);

        AddItem("ib_village", 1422, 25);
        AddItem("ib_cave", 1423, 165);
        AddItem("ib_dealer", 1424, 125);
        AddItem("ib_guard_ico", 1425, 105);
        AddItem("ib_arena", 1426, 20);
        AddItem("ib_fight", 1427, 9);
        AddItem("ib_tavern", 1428, 90);
        AddItem("ib_merchshop", 1429, 95);
        AddItem("ib_market", 1865, 100);
        AddItem("ib_upd_3", 1430, 115);
        AddItem("ib_guard", 1431, 210);
        AddItem("ib_inquest", 1432, 190);
        AddItem("ib_shr_cave", 1433, 160);
        AddItem("ib_no_free_ale", 1434, 170);
        AddItem("ib_stranger", 1435, 175);
        AddItem("ib_slotm", 1436, 215);

        AddItem("ib_mansion", 1437, 30);
        AddItem("ib_mine", 1438, 65);
        AddItem("ib_tower", 1439, 35);
        AddItem("ib_treas", 1440, 85);
        AddItem("ib_walls", 1441, 55);
        AddItem("ib_stable", 1442, 45);
        AddItem("ib_road", 1443, 50);
        AddItem("ib_landscape", 1444, 80);

        AddItem("ib_lvl_open", 1454, 11);
        AddItem("ib_alch", 1622, 230);
        AddItem("ib_cauldron", 1623, 235);
        AddItem("ib_fair", 1942, 270);
        AddItem("ib_shell", 1944, 285);
        AddItem("ib_wheel", 1943, 295);
        AddItem("ib_discont", 1945, 506);


        AddItem("ib_dragon_wi", 2059, 300);


        AddItem("ib_faq", 1706, 505);
        AddItem("ib_credits", 1705, 500);


        isGridFilled = true;
        helpGrid.repositionNow = true;
    }

    /// <summary>
    /// Clones the template under the grid, activates it, and sets its z to -1 while keeping x and
    /// y. The name pads itemCounter to five digits, so the third row becomes hlp00002 and string
    /// order matches creation order (hlp00010 sorts after hlp00009).
    /// </summary>
    private void AddItem(string icon, int localeID, int param)
    {
        var nhelp = (GameObject.Instantiate(this.helpForm.gameObject) as GameObject);
        nhelp.transform.parent = this.helpGrid.transform;
        nhelp.SetActiveRecursively(true);
        nhelp.transform.localScale = Vector3.one;
        var p = nhelp.transform.localPosition;
        p.z = -1f;
        nhelp.transform.localPosition = p;
        nhelp.name = "hlp"+itemCounter.ToString().PadLeft(5,'0');
        var ih = nhelp.GetComponent<GUIHelpItemHandler>();
        ih.icon.TextureName = icon;
        ih.label.LocaleID = localeID;
        ih.helpID = param;
        itemCounter++;
    }
    /// <summary>
    /// Shows only the single-topic panel and fills it from one localized string split on '~': the
    /// part before it is the title and the part after it is the body. For example "Gold ~ Coins buy
    /// things" gives "Gold" and "Coins buy things". With no '~' only the title is set; with two or
    /// more '~' both stay empty, because neither branch matches.
    /// </summary>
    private void OpenItemHelpWindow(string icon, int localeID)
    {
        this.allHelpWnd.gameObject.SetActiveRecursively(false);
        this.custHelpWnd.gameObject.SetActiveRecursively(true);
        this.credHelpWnd.gameObject.SetActiveRecursively(false);

        this.custIcon.TextureName = icon;

        var txts = Locale.GetText(localeID).Split(new char[] { '~' });

        // Both texts are cleared first, so nothing from the previously shown topic remains.
        this.custLabel.text = string.Empty;
        this.custText.text = string.Empty;
        if (txts.Length == 1)
        {
            this.custLabel.text = txts[0].Trim();
        }
        if (txts.Length == 2)
        {
            this.custLabel.text = txts[0].Trim();
            this.custText.text = txts[1].Trim();
        }

        // Scrolls the text panel back to the top with a spring of strength 12, and skips the
        // animation when it is already at y = 0.
        if (this.custPanel.transform.localPosition.y != 0)
        {
            var p = this.custPanel.transform.localPosition;
            p.y = 0;
            SpringPanel.Begin(this.custPanel.gameObject, p, 12f);
        }

        // Makes the table lay out again the rows whose text just changed.
        this.custTable.repositionNow = true;
    }

    /// <summary>
    /// Shows only the credits panel and registers this object, by method name, to receive OnLblFill
    /// from both credits labels when they recalculate.
    /// </summary>
    private void OpenCreditsHelpWindow(string icon, int localeID)
    {
        this.allHelpWnd.gameObject.SetActiveRecursively(false);
        this.custHelpWnd.gameObject.SetActiveRecursively(false);
        this.credHelpWnd.gameObject.SetActiveRecursively(true);
        this.creditsLbl1.eventReciever = this.transform;
        this.creditsLbl1.functionNameOnRecalc = "OnLblFill";
        this.creditsLbl2.eventReciever = this.transform;
        this.creditsLbl2.functionNameOnRecalc = "OnLblFill";
    }

    /// <summary>
    /// Lays out again every table under the credits panel, so the rows follow the label sizes after
    /// the labels refill.
    /// </summary>
    private void OnLblFill()
    {
        var tabs = this.credHelpWnd.GetComponentsInChildren<UITable>();
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].repositionNow = true;
        }
    }

    /// <summary>
    /// Builds credits rows from localized text 1718, a ';'-separated list where each entry is
    /// either "texture=localeId" (icon row) or just "localeId" (text row). An entry with more than
    /// one '=' is skipped. An id that fails to parse or is not positive leaves lng at 0, so no row
    /// is made. For example "logo = 42; 43" yields an icon row named 0000 and a text row named
    /// 0001.
    /// </summary>
    private void FillCredits()
    {
        var cr = Locale.GetText(1718);
        var lnArray = cr.Split(new char[] { ';' });
        for (int i = 0; i < lnArray.Length; i++)
        {
            string ltx = string.Empty;
            int lng = 0;

            var line = lnArray[i];
            if (line.Contains("="))
            {
                string[] kv = line.Split(new char[] { '=' });
                if (kv.Length != 2) continue;
                ltx = kv[0].Trim(); int.TryParse(kv[1].Trim(), out lng);
            }
            else
            {
                int.TryParse(line.Trim(), out lng);
            }

            if (lng > 0 && !string.IsNullOrEmpty(ltx))
            {
                // Rows are named by entry index padded to four digits. If creditsTable already has
                // a child with that name, the entry is left alone, so a repeated call adds no
                // duplicates.
                if (this.creditsTable.FindChild(i.ToString().PadLeft(4, '0')) != null) continue;

                var creditsItem = (GameObject.Instantiate(this.creditsLineTexture.gameObject) as GameObject);
                creditsItem.name = i.ToString().PadLeft(4, '0');
                creditsItem.transform.parent = this.creditsLineTexture.parent;
                creditsItem.transform.localScale = Vector3.one;
                creditsItem.transform.localPosition = Vector3.zero;

                var chndlTex = creditsItem.GetComponentInChildren<UITexture>();
                chndlTex.TextureName = ltx;

                var chndlLbl = creditsItem.GetComponentInChildren<UILabel>();
                chndlLbl.LocaleID = lng;
            }

            // This branch also takes entries like "=42", where the texture part is empty.
            if (lng > 0 && string.IsNullOrEmpty(ltx))
            {
                if (this.creditsTable.FindChild(i.ToString().PadLeft(4, '0')) != null) continue;

                var creditsItem = (GameObject.Instantiate(this.creditsLineText.gameObject) as GameObject);
                creditsItem.name = i.ToString().PadLeft(4, '0');
                // Text rows go under the same parent as texture rows, so one layout orders both
                // kinds.
                creditsItem.transform.parent = this.creditsLineTexture.parent;
                creditsItem.transform.localScale = Vector3.one;
                creditsItem.transform.localPosition = Vector3.zero;
                var chndlLbl = creditsItem.GetComponentInChildren<UILabel>();
                chndlLbl.LocaleID = lng;
            }
        }

        this.creditsTable.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// Makes every sliced sprite under trans recompute its UVs; called right after a button set is
    /// activated.
    /// </summary>
    private void FixSlicedSprite(Transform trans)
    {
        var sprites=trans.GetComponentsInChildren<UISlicedSprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].UpdateUVs(true);
        }
    }

    /// <summary>
    /// Records id in the history, picks the button set, then shows the matching panel. Ids 110 and
    /// 220 are recorded and update the buttons but change no panel, and an id with no case reopens
    /// the grid.
    /// </summary>
    void OpenHelpWindow(int id)
    {
        historyStack.Push(new HelpStep(id));
        currStep = id;

        // The alternate set appears only when id equals m_step and is nonzero. For example, with
        // m_step 25, opening 25 shows buttonsMoreBack, while opening 0 or 9 shows buttonsBack.
        if ((id != m_step)||(id==0))
        {
            this.buttonsBack.gameObject.SetActiveRecursively(true);
            FixSlicedSprite(this.buttonsBack);
            this.buttonsMoreBack.gameObject.SetActiveRecursively(false);
        }
        else
        {
            this.buttonsBack.gameObject.SetActiveRecursively(false);
            this.buttonsMoreBack.gameObject.SetActiveRecursively(true);
            FixSlicedSprite(this.buttonsMoreBack);
        }
                
        switch (id)
        {
            case 0:
                {
                    this.allHelpWnd.gameObject.SetActiveRecursively(true);
                    this.custHelpWnd.gameObject.SetActiveRecursively(false);
                    this.credHelpWnd.gameObject.SetActiveRecursively(false);
                    // FillGrid therefore runs at most once per window instance.
                    if (!isGridFilled) FillGrid();
                    break;
                }
            case 1: 
                { 
                    OpenItemHelpWindow("ib_place", 1404);
                    break; 
                }
            case 2: 
                { 
                    OpenItemHelpWindow("ib_help", 1405);
                    break; 
                }
            case 3: 
                { 
                    OpenItemHelpWindow("ib_shr_find", 1406);
                    break; 
                }
            case 4: 
                { 
                    OpenItemHelpWindow("ib_gold", 1407);
                    break; 
                }
            case 5: 
                { 
                    OpenItemHelpWindow("ib_token", 1408);
                    break; 
                }
            case 6: 
                { 
                    OpenItemHelpWindow("ib_level", 1409);
                    break; 
                }
            case 7: 
                { 
                    OpenItemHelpWindow("ib_energy", 1410);
                    break; 
                }
            case 8:
                {
                    OpenItemHelpWindow("ib_skill", 1411);
                    break;
                }
            case 9: 
                { 
                    OpenItemHelpWindow("ib_fight", 1386);
                    break;
                }
            case 11: 
                {
                    OpenItemHelpWindow("ib_lvl_open", 1451);
                    break;
                }
            case 20: 
                {
                    OpenItemHelpWindow("ib_arena", 1385);
                    break;
                }
            case 25: 
                {
                    OpenItemHelpWindow("ib_village", 1381);
                    break;
                }
            case 30: 
                {
                    OpenItemHelpWindow("ib_mansion", 1396);
                    break;
                }
            case 35: 
                {
                    OpenItemHelpWindow("ib_tower", 1398);
                    break;
                }
            case 45: 
                {
                    OpenItemHelpWindow("ib_stable", 1401);
                    break;
                }
            case 50: 
                {
                    OpenItemHelpWindow("ib_road", 1402);
                    break;
                }
            case 55: 
                {
                    OpenItemHelpWindow("ib_walls", 1400);
                    break;
                }
            case 65: 
                {
                    OpenItemHelpWindow("ib_mine", 1397);
                    break;
                }
            case 80: 
                {
                    OpenItemHelpWindow("ib_landscape", 1403);
                    break;
                }
            case 85: 
                {
                    OpenItemHelpWindow("ib_treas", 1399);
                    break;
                }
            case 90: 
                {
                    OpenItemHelpWindow("ib_tavern", 1387);
                    break;
                }
            case 95: 
                {
                    OpenItemHelpWindow("ib_merchshop", 1388);
                    break;
                }
            case 100:
                {
                    OpenItemHelpWindow("ib_market", 1866);
                    break;
                }
            case 105: 
                {
                    OpenItemHelpWindow("ib_guard_ico", 1384);
                    break;
                }
            case 110: break;
            case 115: 
                {
                    OpenItemHelpWindow("ib_upd_3", 1389);
                    break;
                }
            case 125: 
                {
                    OpenItemHelpWindow("ib_dealer", 1383);
                    break;
                }
            case 155:
                {
                    // Uses the same text as id 9, but with no icon texture.
                    OpenItemHelpWindow(string.Empty, 1386);
                    break;
                }
            case 160: 
                {
                    OpenItemHelpWindow("ib_shr_cave", 1392);
                    break;
                }
            case 165: 
                {
                    OpenItemHelpWindow("ib_cave", 1382);
                    break;
                }
            case 170: 
                {
                    OpenItemHelpWindow("ib_no_free_ale", 1393);
                    break;
                }
            case 175: 
                {
                    OpenItemHelpWindow("ib_stranger", 1394);
                    break;
                }
            case 190: 
                {
                    OpenItemHelpWindow("ib_inquest", 1391);
                    break;
                }
            case 200:
                {
                    OpenCreditsHelpWindow("ib_faq", 0);
                    break;
                }
            case 210:
                {
                    OpenItemHelpWindow("ib_guard", 1390);
                    break;
                }
            case 215:
                {
                    OpenItemHelpWindow("ib_slotm", 1395);
                    break;
                }
            case 220: break;
            case 230: 
                {
                    OpenItemHelpWindow("ib_alch", 1620);
                    break;
                }
            case 235: 
                {
                    OpenItemHelpWindow("ib_cauldron", 1621);
                    break;
                }
            case 270: 
                {
                    OpenItemHelpWindow("ib_fair", 1946);
                    break;
                }
            case 285:
                {
                    OpenItemHelpWindow("ib_shell", 1948);
                    break;
                }
            case 295:
                {
                    OpenItemHelpWindow("ib_wheel", 1947);
                    break;
                }
            case 300:
                {
                    OpenItemHelpWindow("ib_dragon_wi", 2069);
                    break;
                }
            case 500: 
                {
                    OpenCreditsHelpWindow("ib_faq", 0);
                    break;
                }
            case 505: 
                {
                    OpenItemHelpWindow("ib_credits", 1708);
                    break;
                }
            case 506:
                {
                    OpenItemHelpWindow("ib_discont", 1949);
                    break;
                }
            default:
                {
                    // The nested call pushes 0 and this pop removes it. That leaves the unknown id
                    // on top of the history while the grid is shown, with currStep set to 0.
                    OpenHelpWindow(0);
                    this.historyStack.Pop();
                    break;
                }
        }
    }

    /// <summary>
    /// When the top entry is m_step the window closes. Otherwise the current entry and the one
    /// below it are popped, and the one below is reopened, which pushes it back. For example, with
    /// m_step 0, opening 0 then 25 gives [0, 25]; Back leaves [0] with the grid shown, and a second
    /// Back closes.
    /// </summary>
    private void OnBackClick()
    {
        if (historyStack.Peek().stepId == m_step)
        {
            CloseWindow();
        }
        else
        {
            this.historyStack.Pop();
            var item = this.historyStack.Pop();
            OpenHelpWindow(item.stepId);
        }
    }

    /// <summary>
    /// Opens the grid while keeping m_step at the bottom: the top entry is discarded unless it is
    /// m_step. For example, with m_step 25, More turns [25] into [25, 0], and Back then returns to
    /// 25.
    /// </summary>
    private void OnMoreClick()
    {
        if (this.historyStack.Peek().stepId != m_step)
        {
            this.historyStack.Pop();
        }
        OpenHelpWindow(0);
    }

    void CloseWindow()
    {
        // Destroying the object leads Unity to call OnDestroy, which clears isActive.
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// One history entry, holding an id passed to OpenHelpWindow.
    /// </summary>
    class HelpStep
    {
        internal int stepId;
        internal HelpStep(int step)
        {
            this.stepId = step;
        }
    }
}
