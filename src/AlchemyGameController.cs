/*
 * Runs a timed match-three round on a 6 by 12 grid of sprite elements and reports the result to
 * the server. The start click sends AlchemyPacket, and OnAlchemyStart loads the reply's column
 * letters into FieldLayout, builds the board, starts a round timer of checkSoundTime2 (60) and
 * spends one essence. Check finds runs of three or more, ZoomOutAll and OnZoomOut remove them,
 * Reposition drops the survivors, ReturnItemsToTable refills from FieldLayout and AddResult scores
 * the merged groups. The round ends in GameOver by timer or when CheckGameOver finds no swap that
 * forms a run. OnFinishShowLabel then sends AlchemyPlayPacket, and its reply drives the reward
 * animation and dialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Tween callbacks are wired by method-name strings (OnZoomOut, OnBetScaleFinish, OnBetColorFinish,
/// OnFinishShowLabel, OnEndShroomAnimation, OnChangeShroomWon), so renaming any of them breaks its
/// tween chain.
/// </summary>
public class AlchemyGameController : BaseScreenHandler
{

    /// <summary>
    /// Cell size and gap in local UI units. One grid step is CellWidth + CellSpacingX = 69, used by
    /// PlaceElement and Reposition to turn grid coordinates into positions.
    /// </summary>
    internal static float CellWidth = 68f;
    internal static float CellHeight = 68f;
    internal static float CellSpacingX = 1f;
    internal static float CellSpacingY = 1f;

    /// <summary>
    /// Local position of cell (0,0). Init keeps the marker's z but sets x and y to half a grid
    /// step, 34.5.
    /// </summary>
    internal static Vector3 BoardOrigin;
    /// <summary>
    /// Live grid indexed [column, row], 6 columns by 12 rows. A null cell is a hole left by a
    /// removed element until Reposition or ReturnItemsToTable fills it.
    /// </summary>
    internal static AlchemyGameElement[,] Board = new AlchemyGameElement[6, 12];

    public UIAtlas atlas;

    /// <summary>
    /// Update only lets the timer end the round while this list is empty. OnAlchemyStart clears it
    /// at round start.
    /// </summary>
    public static List<AlchemyGameElement> activeTweenPosition = new List<AlchemyGameElement>();

    /// <summary>
    /// Sprite names built from the server's items string in OnAlchemyStart.
    /// </summary>
    private List<string> items;

    //кол-во очков
    private int Result;

    /// <summary>
    /// For each column, the FieldLayout row index of the last element placed. CreateMainTable
    /// leaves it at 11, and ReturnItemsToTable advances it by one per refill, so refills draw
    /// deeper letters of the server layout.
    /// </summary>
    internal static int[] ColumnFillIndex = new int[6];

    /// <summary>
    /// Server-supplied element letters, indexed [column, layout row]. Rows beyond the visible 12
    /// feed refills. OnAlchemyStart replaces the array with one sized fw by fh.
    /// </summary>
    internal static string[,] FieldLayout = new string[6, 100];


    /// <summary>
    /// Parent of all board elements and score labels. Destroying it in OnAlchemyStart clears the
    /// previous round.
    /// </summary>
    internal GameObject m_Table;

    /// <summary>
    /// Chain multiplier for scoring and sound pitch. AddResult raises it once per scored group, and
    /// Check resets it to 1 when a pass finds no run.
    /// </summary>
    private int level = 1;
    /// <summary>
    /// Experience value captured in ShowResulte before the shroom count animation.
    /// OnChangeShroomWon adds the animated count to it.
    /// </summary>
    private int levelClear = -1;

    public UILabel LabelResult;
    public GameObject LabelGameOver;

    public Transform PositionMarker;


    public UILabel TimerLabel;
    public UISprite RedClock;
    public UISlider Termometr;
    public Transform LabelNoEssence;
    public Transform ButtonStart;
    public UILabel LabelEssence;
    public UILabel LabelShrooms;
    public Transform Colba;

    /// <summary>
    /// Colour tween of the red clock. Init disables it, and DoSoundTimer enables it for the last
    /// ten seconds.
    /// </summary>
    private TweenColor _ClockTweenColor;
    private float checkSoundTime1;
    /// <summary>
    /// Round length in seconds passed to the timer service. The constructor sets it to 60.
    /// </summary>
    private float checkSoundTime2;
    private float startSoundTime;
    private bool PlaySoundGudok;

    private DateTime gameFinishTime;
    /// <summary>
    /// True while a round is running. GameOver clears it first, so later GameOver calls return at
    /// once.
    /// </summary>
    public static bool isGame;

    /// <summary>
    /// Semicolon-separated list sent with AlchemyPlayPacket. AddNewItemWay appends to it, and it is
    /// emptied at round start and when the result arrives.
    /// </summary>
    public static string itemsWay;

    /// <summary>
    /// The chosen ending. Its numeric value is used directly as the locale ID of the game-over
    /// label.
    /// </summary>
    private GameEndReason gameOverReason;
    /// <summary>
    /// Set when Start is clicked. Cleared once the result flow finishes or the screen is destroyed.
    /// </summary>
    public static bool gameProcess;
    /// <summary>
    /// Guard so that the last-ten-seconds effect starts once and the zero-time branch runs once.
    /// </summary>
    private bool soundZveno;

    /// <summary>
    /// Set by DoSoundTimer when the remaining time reaches zero. The round then ends as soon as the
    /// board is idle.
    /// </summary>
    public static bool gameOverByTimer;
    /// <summary>
    /// Second guard in GameOver, reset in OnAlchemyStart. While it is true, Update stops refreshing
    /// the timer label.
    /// </summary>
    public static bool isGameOver = false;

    /// <summary>
    /// True while a match pass has triggered refills, so Update waits before ending the round on
    /// time.
    /// </summary>
    public static bool checkProcess;
    /// <summary>
    /// Number of running shrink tweens. OnZoomOut removes elements only when this drops back to
    /// zero.
    /// </summary>
    private int zoomCounter;
    /// <summary>
    /// Shrooms won, read from the server result. Drives the reward animation and the dialog
    /// caption.
    /// </summary>
    private int gameSheknul;

    /// <summary>
    /// Instance defaults repeat the field initializers, and the 60-second round length is set here.
    /// </summary>
    public AlchemyGameController()
    {
        this.level = 1;
        this.checkSoundTime2 = 60f;
        this.levelClear = -1;
    }

    /// <summary>
    /// Resets every static field to its initial value when the type is first used. The values match
    /// the field initializers.
    /// </summary>
    static AlchemyGameController()
    {
        AlchemyGameController.CellWidth = 68f;
        AlchemyGameController.CellHeight = 68f;
        AlchemyGameController.CellSpacingX = 1f;
        AlchemyGameController.CellSpacingY = 1f;
        AlchemyGameController.Board = new AlchemyGameElement[6, 12];
        AlchemyGameController.activeTweenPosition = new List<AlchemyGameElement>();
        AlchemyGameController.ColumnFillIndex = new int[6];
        AlchemyGameController.FieldLayout = new string[6, 100];
        AlchemyGameController.isGame = false;
        AlchemyGameController.itemsWay = string.Empty;
        AlchemyGameController.gameOverByTimer = false;
        AlchemyGameController.isGameOver = false;
        AlchemyGameController.gameProcess = false;
        AlchemyGameController.checkProcess = false;
    }

    /// <summary>
    /// Shows the essence count and picks the no-essence label text by whether any essence remains.
    /// Greys the start button when there is none.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        this.SetShroomCount();
        int essence = World.GetCharacter().GetInventory().GetEssenceCount();
        this.LabelEssence.text = essence + " [i:i_essence]";
        (this.LabelNoEssence.GetComponent<UILabel>()).LocaleID = essence == 0 ? 1619 : 1649;
        this.SetActiveButtonStart(essence > 0);
    }

    /// <summary>
    /// Animates the flask slider toward val * 0.00004, clamped to [0,1], over half a second. 25000
    /// points fill it; a running score of 300 gives 0.012.
    /// </summary>
    private void SetColbaValue(int val)
    {
        UISlider component = this.Colba.GetComponent<UISlider>();
        if (component != null)
        {
            float num2 = Mathf.Clamp((float)val * 4E-05f, 0f, 1f);
            TweenValue tweenValue = TweenValue.Begin(component.gameObject, 0.5f, num2);
            tweenValue.target = this.Colba;
            tweenValue.from = component.sliderValue;
            tweenValue.eventReceiver = null;
        }
    }

    private void SetColbaValueFinish()
    {
    }

    /// <summary>
    /// Handles the start button. gameProcess is set before the essence check, and with no essence
    /// the method only shows the label. Otherwise it hides the label, greys the button and asks the
    /// server to start; the flow continues in OnAlchemyStart.
    /// </summary>
    private void OnStartClick(object sender)
    {
        AlchemyGameController.gameProcess = true;
        this.SetColbaValue(0);
        if (LabelGameOver != null)
            Destroy(this.LabelGameOver);
        if (World.GetCharacter().GetInventory().GetEssenceCount() == 0)
        {
            this.ShowLabelNoEassence();
            return;
        }

        LabelNoEssence.gameObject.SetActive(false);
        SetActiveButtonStart(false);
        Packet packet = new AlchemyPacket();
        ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnAlchemyStart));

    }

    private void ShowLabelNoEassence()
    {
        LabelNoEssence.gameObject.SetActive(true);
        (LabelNoEssence.GetComponent<UILabel>()).LocaleID = 1619;
    }

    /// <summary>
    /// Maps a layout letter a to h onto a sprite name. Any other input, including multi-character
    /// strings, falls back to the name used for a.
    /// </summary>
    private string Convert1_3Eleme(string strIdx)
    {
        string str2;
        str2 = "i_001";
        switch (strIdx)
        {
            case "a":
                str2 = "i_001";
                break;
                
            case "b":
                str2 = "i_002";
                break;

            case "c":
                str2 = "i_003";
                break;

            case "d":
                str2 = "i_004";
                break;

            case "e":
                str2 = "i_005";
                break;

            case "f":
                str2 = "i_006";
                break;

            case "g":
                str2 = "i_007";
                break;

            case "h":
                str2 = "i_008";
                break;
            default:
                str2 = "i_001";
                break;

        }

        return str2;
    }

    /// <summary>
    /// Server callback for a new round. The this == null test is Unity's destroyed-object check, so
    /// a reply that arrives after the screen closed is dropped. An error response shows the
    /// no-essence label only for code 12550. Otherwise the previous round's table, score, level and
    /// flags are reset before the reply is read.
    /// </summary>
    private void OnAlchemyStart(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }
        if (sender != null && sender is ServerErrorResponse)
        {
            ServerErrorResponse er = (ServerErrorResponse)sender;
            if (er.ErrorCode == 12550)
            {
                ShowLabelNoEassence();
            }
            return;
        }
        activeTweenPosition.Clear();
        AlchemyGameController.gameOverByTimer = false;
        AlchemyGameController.isGameOver = false;

        this.gameSheknul = 0;
        this.SetShroomCount();
        if (this.LabelGameOver != null)
        {
            UnityEngine.Object.Destroy(this.LabelGameOver);
        }

        // Clears the selection and pending-move count left from any previous round.
        AlchemyGameElement.SelectedElement = null;
        AlchemyGameElement.ResetPendingMoves();
        this.Result = 0;
        this.level = 1;
        this.LabelResult.text = "0";
        if (this.m_Table != null)
        {
            UnityEngine.Object.Destroy(this.m_Table);
        }
        Dictionary<string, object> _data = (Dictionary<string, object>)sender;
        if (sender == null)
            return;
        // Default letters used when the reply has no items entry.
        string strItems = "abcdefg";
        if (_data.ContainsKey("items"))
        {
            strItems = _data["items"].ToString().Trim();
        }
        this.items = new List<string>();
        foreach (char c in strItems)
        {
            string val = this.Convert1_3Eleme(c.ToString());
            this.items.Add(val);
        }
        // Without a game_field entry the board is not built and the timer never starts.
        if (!_data.ContainsKey("game_field"))
            return;
        // game_field holds one ';'-separated string per column. fw and fh are the array sizes and
        // must be boxed ints for the casts to succeed. Character y of segment x becomes
        // FieldLayout[x, y], so each segment needs at least fh characters. Example: "ab;cd" with
        // fw 2 and fh 2 gives FieldLayout[1,0] = "c".
        string table = _data["game_field"].ToString();
        string[] itemsStr = table.Split(';');
        int uBound3 = (int)_data["fw"];
        int field2 = (int)_data["fh"];
        AlchemyGameController.FieldLayout = new string[uBound3, field2];
        for (int index = 0; index <= FieldLayout.GetUpperBound(0); index++)
        {
            for (int index1 = 0; index1 <= FieldLayout.GetUpperBound(1); index1++)
            {
                FieldLayout[index, index1] = itemsStr[index][index1].ToString();
            }
        }
        itemsWay = string.Empty;
        this.gameOverReason = GameEndReason.invalid;
        // Init sets the board origin and builds the table from FieldLayout, so it must run after
        // the layout is parsed.
        this.Init();
        this.level = 1;
        // Hides the red clock until DoSoundTimer starts its tween.
        this.RedClock.color = new Color(0f, 0f, 0f, 0f);
        this.checkSoundTime1 = checkSoundTime2;
        this.gameFinishTime = DateTime.Now;
        // Starts the round timer with checkSoundTime2 and AlchemyeGame_Tick as its handler. Update
        // polls the remaining time itself.
        World.Instance.TimerServiceInstance.SetTimer(ETimer.alchemy_timer, checkSoundTime2, checkSoundTime2, new EventHandler(AlchemyeGame_Tick));
        // The round is on: GameOver ends it once.
        AlchemyGameController.isGame = true;
        this.PlaySoundGudok = true;
        // Essence is spent only after a successful reply has built the board.
        this.ConsumeEssence();
    }

    /// <summary>
    /// Timer handler that only logs when debug logging is on.
    /// </summary>
    private void AlchemyeGame_Tick(object sender, EventArgs e)
    {
        if (World.UseDebugLog)
            UnityEngine.Debug.LogWarning("################### ");
    }

    /// <summary>
    /// Removes the first unblocked essence item found in the bag and refreshes the label. The break
    /// stops after one item; if every item is blocked, nothing is spent.
    /// </summary>
    private void ConsumeEssence()
    {
        ItemInventory inventory = World.GetCharacter().GetInventory();
        List<EPlaceHolder> placeHolders = new List<EPlaceHolder>();
        placeHolders.Add(EPlaceHolder.essence);
        List<Item> essenceItems = inventory.GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.none, placeHolders);
        for (int i = 0; i < essenceItems.Count; i++)
        {
            if (!essenceItems[i].IsBlocked)
            {
                World.GetCharacter().RemoveItem(essenceItems[i]);
                int essence = World.GetCharacter().GetInventory().GetEssenceCount();
                this.LabelEssence.text = essence + " [i:i_essence]";
                break;
            }
        }
    }

    /// <summary>
    /// Places the board origin, builds the elements, then registers this object and the method name
    /// Check with AlchemyGameElement. The clock tween is fetched and disabled here, and
    /// DoSoundTimer relies on it being set.
    /// </summary>
    private void Init()
    {
        BoardOrigin = this.PositionMarker.localPosition;
        BoardOrigin.x = (AlchemyGameController.CellWidth + AlchemyGameController.CellSpacingX) * 0.5f;
        BoardOrigin.y = (AlchemyGameController.CellHeight + AlchemyGameController.CellSpacingY) * 0.5f;
        this.CreateMainTable();
        AlchemyGameElement.MessageTarget = this.gameObject;
        AlchemyGameElement.CompleteMessage = "Check";
        this.startSoundTime = Time.time;
        this._ClockTweenColor = this.RedClock.transform.GetComponent<TweenColor>();
        this._ClockTweenColor.enabled = false;
    }

    /// <summary>
    /// Appends one entry and adds ';' only when the list is non-empty: appending "a" to an empty
    /// list, then "b", gives "a;b".
    /// </summary>
    private void AddNewItemWay(string way)
    {
        itemsWay = itemsWay + ((itemsWay == string.Empty ? string.Empty : ";") + way);
    }

    /// <summary>
    /// Each frame refreshes the timer text and sounds while the round is not over. Zero time alone
    /// does not end the round. All of these must hold: no game-over label, gameOverByTimer set, no
    /// listed tweens, no pending element moves and no refill in progress. This lets a cascade in
    /// flight finish and score first.
    /// </summary>
    private void Update()
    {
        float num = World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.alchemy_timer);
        if (!isGameOver)
        {
            this.TimerLabel.text = World.Instance.TimerServiceInstance.GetRemainingTimeText(ETimer.alchemy_timer);
            this.DoSoundTimer(num);
        }
        if (this.LabelGameOver == null && num == 0f && AlchemyGameController.gameOverByTimer && activeTweenPosition.Count <= 0 && AlchemyGameElement.Counter <= 0 && !AlchemyGameController.checkProcess)
        {
            this.gameOverReason = GameEndReason.bytimer;
            this.GameOver();
        }
    }

    /// <summary>
    /// Drives the last-ten-seconds warning. soundZveno makes the start branch run once when the
    /// time enters (0,10]. The zero branch runs only after that start branch has set the flag.
    /// </summary>
    private void DoSoundTimer(float timer)
    {
        if (timer <= 10f && timer > 0f && !soundZveno)
        {
            soundZveno = true;
            _ClockTweenColor.enabled = true;
            World.PlayFxCicle("sfx_time");
        }
        if (timer == 0f && soundZveno)
        {
            gameOverByTimer = true;
            soundZveno = false;
            Del10Seconds();
            //) Выключаем анимацию близкого конца таймера
            _ClockTweenColor.enabled = false;
            RedClock.alpha = 0f;
        }
    }

    /// <summary>
    /// Destroys the object named "FX: sfx_time" if it exists. It is called at timer end, in
    /// GameOver and in OnDestroy, and a second call finds nothing.
    /// </summary>
    private void Del10Seconds()
    {
        GameObject _FX = GameObject.Find("FX: sfx_time");
        if (_FX != null)
            UnityEngine.Object.Destroy(_FX);
    }

    /// <summary>
    /// Creates the MainTable parent under the position marker and places one element per board cell
    /// from the first 12 layout rows. Pending moves are reset first and then incremented once per
    /// element, matching the move each PlaceElement starts.
    /// </summary>
    internal void CreateMainTable()
    {
        AlchemyGameElement.ResetPendingMoves();
        this.m_Table = new GameObject("MainTable");

        this.m_Table.transform.parent = this.PositionMarker;
        this.m_Table.transform.localScale = Vector3.one;
        this.m_Table.transform.localPosition = Vector3.one;
        for (int x = 0; x <= AlchemyGameController.Board.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= AlchemyGameController.Board.GetUpperBound(1); y++)
            {
                // ColumnFillIndex[x] ends at 11, the last layout row placed in the initial build.
                AlchemyGameController.ColumnFillIndex[x] = y;
                this.PlaceElement(x, y, this.Convert1_3Eleme(AlchemyGameController.FieldLayout[x, y]), y, true);
                AlchemyGameElement.IncrementPendingMoves();
            }
        }

    }

    /// <summary>
    /// Creates one element: a GameObject named from column and layout index (x 3, idx 14 gives
    /// Item_03_014), an atlas sprite for ellName, a collider, and an AlchemyGameElement stored in
    /// Board[x, y]. It spawns 400 units above its cell and MoveTo brings it down over 0.5 seconds.
    /// Example: x 2, y 1 targets (34.5 + 69*2, 34.5 + 69) = (172.5, 103.5).
    /// </summary>
    internal void PlaceElement(int x, int y, string ellName, int idx, bool isNew)
    {
        GameObject pcWidget = new GameObject("Item_" + x.ToString().PadLeft(2, '0') + "_" + idx.ToString().PadLeft(3, '0'));

        Vector3 positionTable = new Vector3(BoardOrigin.x + (AlchemyGameController.CellWidth + AlchemyGameController.CellSpacingX) * x, BoardOrigin.y + (AlchemyGameController.CellHeight + AlchemyGameController.CellSpacingY) * y, BoardOrigin.z);
        Vector3 vector2 = positionTable;
        vector2.y += 400f;
        pcWidget.transform.parent = this.m_Table.transform;
        pcWidget.transform.localScale = new Vector3(1f, 1f, 1f);
        pcWidget.transform.localPosition = vector2;
        UISprite sprite = NGUITools.AddWidget<UISprite>(pcWidget);
        sprite.gameObject.isStatic = true;
        sprite.atlas = atlas;
        sprite.spriteName = ellName;
        sprite.transform.localScale = new Vector3(CellWidth, CellHeight, 1f);
        sprite.depth = 0;

        NGUITools.AddWidgetCollider(pcWidget);
        pcWidget.collider.isTrigger = false;

        AlchemyGameElement alchemyGameElement = pcWidget.AddComponent<AlchemyGameElement>();
        Board[x, y] = alchemyGameElement;
        alchemyGameElement.ItemKind = sprite.spriteName;

        alchemyGameElement.GridX = x;
        alchemyGameElement.GridY = y;
        alchemyGameElement.MoveTo(positionTable, 0.5f);

    }

    /// <summary>
    /// Match pass that runs only when no element is moving (Counter is 0). The first scan compares
    /// neighbours within a column, the second within a row. counter counts equal adjacent pairs, so
    /// counter &gt;= 2 means a run of three. Example: equal kinds at 0, 1 and 2 give pairs (0,1)
    /// and (1,2), so counter is 2 and the list holds three; it is stored when the run breaks or the
    /// scan ends.
    /// </summary>
    private void Check()
    {
        if (AlchemyGameElement.Counter > 0)
            return;

        List<List<AlchemyGameElement>> lstAll = new List<List<AlchemyGameElement>>();
        int counter;
        List<AlchemyGameElement> lstOneRow;
        for (int i = 0; i <= Board.GetUpperBound(0); i++)
        {
            counter = 0;
            lstOneRow = new List<AlchemyGameElement>();
            for (int j = 0; j < Board.GetUpperBound(0); j++)
            {
                if (Board[i, j] != null && Board[i, j + 1] != null && Board[i, j].ItemKind == Board[i, j + 1].ItemKind)
                {
                    if (!lstOneRow.Contains(Board[i, j]))
                    {
                        lstOneRow.Add(Board[i, j]);
                    }
                    lstOneRow.Add(Board[i, j + 1]);
                    counter++;
                }
                else
                {
                    if (counter >= 2)
                    {
                        lstAll.Add(lstOneRow);
                    }
                    lstOneRow = new List<AlchemyGameElement>();
                    counter = 0;
                }
            }
            if (counter >= 2)
            {
                lstAll.Add(lstOneRow);
            }
        }
        for (int i = 0; i <= Board.GetUpperBound(0); i++)
        {
            counter = 0;
            lstOneRow = new List<AlchemyGameElement>();
            for (int j = 0; j < Board.GetUpperBound(0); j++)
            {
                if (Board[j, i] != null && Board[j + 1, i] != null && Board[j, i].ItemKind == Board[j + 1, i].ItemKind)
                {
                    if (!lstOneRow.Contains(Board[j, i]))
                    {
                        lstOneRow.Add(Board[j, i]);
                    }
                    lstOneRow.Add(Board[j + 1, i]);
                    counter++;
                }
                else
                {
                    if (counter >= 2)
                    {
                        lstAll.Add(lstOneRow);
                    }
                    lstOneRow = new List<AlchemyGameElement>();
                    counter = 0;
                }
            }
            if (counter >= 2)
            {
                lstAll.Add(lstOneRow);
            }
        }
        // Marks every matched element. ZoomOutAll and OnZoomOut act only on marked ones.
        lstAll.ForEach(gel => gel.ForEach(ge => ge.isChecked = true));
        if (lstAll.Count == 0)
        {
            this.level = 1;
            AlchemyGameController.checkProcess = false;
        }
        else
        {
            // The success sound's pitch rises 0.1 per chain level: level 1 plays at 1.0, level 3
            // at 1.2. A single group longer than three on the first level plays at 0.9 instead.
            float num = 1f + ((this.level == 1) ? 0f : ((float)(this.level - 1) * 0.1f));
            if (this.level == 1 && lstAll.Count == 1 && lstAll[0].Count > 3)
            {
                num = 0.9f;

            }
            World.PlayFx("sfx_swap_success", 1f, num);
        }
        // Shrink tweens start here, but board cells are cleared later in OnZoomOut. The refill
        // below therefore fills only holes already compacted by an earlier pass.
        this.ZoomOutAll();
        // checkProcess stays true while refilled elements fall. It is cleared only when a pass
        // finds neither runs nor holes.
        if (this.ReturnItemsToTable())
        {
            AlchemyGameController.checkProcess = true;
        }
        else if (lstAll.Count == 0)
        {
            AlchemyGameController.checkProcess = false;
        }
        // Scoring runs even when lstAll is empty; in that case it only rewrites the result label.
        this.AddResult(lstAll);
        // Once the timer has expired, the first pass that finds no run ends the round. Otherwise
        // the board is tested for a remaining move.
        if (lstAll.Count == 0 && AlchemyGameController.gameOverByTimer && AlchemyGameController.isGame)
        {
            this.gameOverReason = GameEndReason.bytimer;
            this.GameOver();
            return;
        }
        this.CheckGameOver();
    }

    /// <summary>
    /// Starts a shrink tween for each marked element and counts them in zoomCounter. With none
    /// marked, no tween starts and OnZoomOut is never reached.
    /// </summary>
    private void ZoomOutAll()
    {
        this.zoomCounter = 0;
        for (int x = 0; x <= Board.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= Board.GetUpperBound(1); y++)
            {
                if (Board[x, y] != null && Board[x, y].isChecked)
                {
                    this.ZoomOutOne(Board[x, y]);
                }
            }
        }
    }

    /// <summary>
    /// Scales the element to zero over 0.1 seconds and routes the finish to OnZoomOut by name.
    /// </summary>
    private void ZoomOutOne(AlchemyGameElement age)
    {
        TweenScale tweenScale = TweenScale.Begin(age.gameObject, 0.1f, Vector3.zero);
        tweenScale.eventReceiver = this.gameObject;
        tweenScale.callWhenFinished = "OnZoomOut";
        tweenScale.style = UITweener.Style.Once;
        this.zoomCounter++;
    }

    /// <summary>
    /// Runs once per finished shrink, and only the last one removes marked elements and records
    /// their columns. DestroyImmediate plus nulling the cell keeps Board consistent before
    /// Reposition reads it in the same call.
    /// </summary>
    private void OnZoomOut(TweenScale sender)
    {
        this.zoomCounter--;
        if (this.zoomCounter == 0)
        {
            List<int> colList = new List<int>();
            for (int x = 0; x <= Board.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= Board.GetUpperBound(0); y++)
                {
                    if (Board[x, y] != null && Board[x, y].isChecked)
                    {
                        if (!colList.Contains(x))
                        {
                            colList.Add(x);
                        }
                        UnityEngine.Object.DestroyImmediate(Board[x, y].gameObject);
                        Board[x, y] = null;
                    }
                }
            }
            Reposition(colList);
        }
    }

    /// <summary>
    /// Compacts each listed column toward row 0. Survivors keep their order and move to rows 0, 1,
    /// 2 and so on; rows above are left null for ReturnItemsToTable. Pending moves are reset, then
    /// counted again, one per element moved. Example: with holes at rows 2 and 3, rows 4 to 11 move
    /// to 2 to 9 and rows 10 and 11 stay empty.
    /// </summary>
    private void Reposition(List<int> colList)
    {
        AlchemyGameElement.ResetPendingMoves();
        if (colList.Count == 0)
        {
            return;
        }
        foreach (int col in colList)
        {
            List<AlchemyGameElement> lstOneCol = new List<AlchemyGameElement>();

            for (int y = 0; y <= Board.GetUpperBound(1); y++)
            {
                if (Board[col, y] != null)
                {
                    lstOneCol.Add(Board[col, y]);
                }
                Board[col, y] = null;
            }
            int y1 = 0;
            foreach (AlchemyGameElement age in lstOneCol)
            {
                age.MoveTo(new Vector3(BoardOrigin.x + (AlchemyGameController.CellWidth + AlchemyGameController.CellSpacingX) * col, BoardOrigin.y + (AlchemyGameController.CellHeight + AlchemyGameController.CellSpacingY) * y1, BoardOrigin.z));
                age.GridX = col;
                age.GridY = y1;
                Board[col, y1] = age;

                AlchemyGameElement.IncrementPendingMoves();
                y1++;
            }
        }
    }

    /// <summary>
    /// Fills every empty cell with the next letter of its column's layout, advancing
    /// ColumnFillIndex, until the column reaches the last layout row. The new element carries that
    /// layout index in its name. IncrementPendingMoves runs before PlaceElement starts the fall.
    /// Returns true if anything was placed.
    /// </summary>
    private bool ReturnItemsToTable()
    {
        bool result = false;
        for (int x = 0; x <= Board.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= Board.GetUpperBound(1); y++)
            {
                if (Board[x, y] == null && ColumnFillIndex[x] < FieldLayout.GetUpperBound(1))
                {
                    result = true;
                    ColumnFillIndex[x]++;
                    AlchemyGameElement.IncrementPendingMoves();
                    this.PlaceElement(x, y, this.Convert1_3Eleme(FieldLayout[x, ColumnFillIndex[x]]), ColumnFillIndex[x], false);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Scores one pass. Groups that share an element are merged until none overlap, so an L or T of
    /// two runs of three counts as one group of five. Merged groups are scored largest first as
    /// round((n - 2)^1.5) * 300 * level, and level rises after each group. Example: a group of five
    /// at level 1 scores round(5.196) * 300 = 1500, then a group of three at level 2 scores 600.
    /// </summary>
    private void AddResult(List<List<AlchemyGameElement>> lstAll)
    {
        List<List<AlchemyGameElement>> lstWineList = new List<List<AlchemyGameElement>>();
        bool intersaction = true;
        while (intersaction)
        {
            intersaction = false;
            // Each merge puts the union in slot i and nulls slot j. The outer while repeats until
            // a full sweep merges nothing, so a chain of overlaps collapses into one group.
            for (int i = lstAll.Count - 1; i >= 0; i--)
            {
                if (lstAll[i] != null)
                {
                    for (int j = lstAll.Count - 1; j >= 0; j--)
                    {
                        if (lstAll[j] != null && i != j && this.CheckRect(lstAll[i], lstAll[j]))
                        {
                            List<AlchemyGameElement> lstNew = new List<AlchemyGameElement>();
                            foreach (AlchemyGameElement age1 in lstAll[i])
                            {
                                if (!lstNew.Contains(age1))
                                {
                                    lstNew.Add(age1);
                                }
                            }
                            foreach (AlchemyGameElement age2 in lstAll[j])
                            {
                                if (!lstNew.Contains(age2))
                                {
                                    lstNew.Add(age2);
                                }
                            }
                            lstAll[i] = lstNew;
                            lstAll[j] = null;
                            intersaction = true;
                        }
                    }
                }
            }
        }
        foreach (List<AlchemyGameElement> lstmax in lstAll)
        {
            if (lstmax != null && lstmax.Count > 0)
            {
                lstWineList.Add(lstmax);
            }
        }
        if (lstWineList.Count > 1)
        {
            // Descending size, so the biggest group gets the lowest multiplier.
            lstWineList.Sort((l1, l2) => l2.Count.CompareTo(l1.Count));
        }
        foreach (List<AlchemyGameElement> lst2 in lstWineList)
        {
            int Bet = (int)(Mathf.Round(Mathf.Pow((float)lst2.Count - 2f, 1.5f)) * 300f) * level;
            level++;
            AddResult(lst2, Bet);
            this.Result += Bet;
            // Each group also raises the running Result total and moves the flask.
            SetColbaValue(Result);
        }
        if (this.LabelResult != null)
        {
            this.LabelResult.text = this.Result.ToString();
        }
    }

    /// <summary>
    /// Shows a floating score label at the group's anchor element and bumps the thermometer. The
    /// label grows from scale 20 to 50 over 0.5 seconds; OnBetScaleFinish and OnBetColorFinish then
    /// fade and remove it.
    /// </summary>
    private void AddResult(List<AlchemyGameElement> lst, int bet)
    {
        AlchemyGameElement age = this.GetBigAge(lst);
        GameObject _GO = new GameObject(age.GetHashCode().ToString());
        _GO.transform.parent = this.m_Table.transform;
        _GO.transform.localScale = new Vector3(20f, 20f, 0f);

        Vector3 positionTable = age.GetGridPosition();

        UILabel betLabel = _GO.AddComponent<UILabel>();
        betLabel.font = LabelResult.font;
        betLabel.text = bet.ToString();
        betLabel.color = Color.blue;
        betLabel.effectStyle = UILabel.Effect.Shadow;
        positionTable.z = -1f;
        _GO.transform.localPosition = positionTable;

        TweenScale tweenScale = TweenScale.Begin(_GO, 0.5f, new Vector3(50f, 50f, -1f));
        tweenScale.eventReceiver = gameObject;
        tweenScale.callWhenFinished = "OnBetScaleFinish";

        if (Termometr != null)
        {
            // The thermometer gains bet * 0.0002, clamped to [0,1], so a 300 bet adds 0.06. It
            // then drains to 0 over 20 seconds times its new value, so a full bar takes 20
            // seconds.
            Termometr.sliderValue = Mathf.Clamp(Termometr.sliderValue + (float)((float)bet * 2E-4f), 0f, 1f);

            TweenValue tweenValue = TweenValue.Begin(Termometr.gameObject, 20 * Termometr.sliderValue, 0);
            tweenValue.from = Termometr.sliderValue;
        }
    }

    /// <summary>
    /// Shows the shroom reward, which is reset to 0 at round start.
    /// </summary>
    private void SetShroomCount()
    {
        if (LabelShrooms != null)
            LabelShrooms.text = "+" + gameSheknul.ToString() + "[i:i_shroo]";
    }

    /// <summary>
    /// Second stage of the score label. Removes the finished scale tween, then fades to alpha 0.2
    /// while growing to 70 over 0.2 seconds. When the colour tween finishes, the label is
    /// destroyed.
    /// </summary>
    private void OnBetScaleFinish(TweenScale sender)
    {
        GameObject gameObject = sender.gameObject;
        UnityEngine.Object.Destroy(sender);

        TweenColor tweenColor = TweenColor.Begin(gameObject, 0.2f, new Color(1f, 1f, 1f, 0.2f));
        TweenScale tweenScale = TweenScale.Begin(gameObject, 0.2f, new Vector3(70f, 70f, 0f));

        tweenColor.eventReceiver = this.gameObject;
        tweenColor.callWhenFinished = "OnBetColorFinish";
    }

    private void OnBetColorFinish(TweenColor sender)
    {
        UnityEngine.Object.Destroy(sender.gameObject);
    }

    /// <summary>
    /// Picks where a score label appears. An element flagged isSwapping wins if there is one
    /// (CheckRect flags the shared cell of crossing groups). Otherwise the middle element at index
    /// Count / 2 is used, so a group of five uses index 2. AddResult passes only non-empty groups
    /// here.
    /// </summary>
    private AlchemyGameElement GetBigAge(List<AlchemyGameElement> lst)
    {
        foreach (AlchemyGameElement item in lst)
        {
            if (item.isSwapping)
            {
                return item;
            }
        }
        int num = (int)Mathf.Floor((float)lst.Count / 2f);
        return lst[num];
    }

    /// <summary>
    /// Returns true on the first element the two groups share and flags it isSwapping, so GetBigAge
    /// anchors the label there. Null lists never match, which keeps merged-away slots out.
    /// </summary>
    private bool CheckRect(List<AlchemyGameElement> list1, List<AlchemyGameElement> list2)
    {
        if (list1 == null || list2 == null)
        {
            return false;
        }
        foreach (AlchemyGameElement age1 in list1)
        {
            foreach (AlchemyGameElement age2 in list2)
            {
                if (age1 == age2)
                {
                    age1.isSwapping = true;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Tries adjacent pairs in both scan directions, in both orders, asking CheckElement whether
    /// swapping them forms a run; the first hit returns false. If nothing qualifies, the reason
    /// becomes noMoves and GameOver is called when a round is running.
    /// </summary>
    private bool CheckGameOver()
    {
        for (int i = 0; i <= Board.GetUpperBound(0); i++)
        {
            for (int j = 0; j < Board.GetUpperBound(0); j++)
            {
                if (this.CheckElement(Board[i, j], Board[i, j + 1]) || this.CheckElement(Board[i, j + 1], Board[i, j]))
                {
                    return false;
                }
            }
        }
        for (int i = 0; i <= Board.GetUpperBound(0); i++)
        {
            for (int j = 0; j < Board.GetUpperBound(0); j++)
            {
                if (this.CheckElement(Board[j, i], Board[j + 1, i]) || this.CheckElement(Board[j + 1, i], Board[j, i]))
                {
                    return false;
                }
            }
        }
        this.gameOverReason = GameEndReason.noMoves;
        if (AlchemyGameController.isGame)
        {
            this.GameOver();
        }

        return true;
    }

    /// <summary>
    /// Ends a round once: isGame is cleared first, and isGameOver blocks a second run. Stops the
    /// timer and its sound, plays the game-over effect and adds a label whose locale ID is the
    /// numeric gameOverReason. A 2-second TweenValue on this object then serves as a delay before
    /// OnFinishShowLabel.
    /// </summary>
    private void GameOver()
    {
        if (!AlchemyGameController.isGame)
        {
            return;
        }
        AlchemyGameController.isGame = false;
        if (AlchemyGameController.isGameOver)
        {
            return;
        }
        AlchemyGameController.isGameOver = true;
        Del10Seconds();
        World.Instance.TimerServiceInstance.RemoveTimer(ETimer.alchemy_timer);
        if (World.UseDebugLog)
            UnityEngine.Debug.LogWarning("GAME OVER");
        World.PlayFx("sfx_alchemy_game_over");
        LabelGameOver = new GameObject("LabelGameOver");
        LabelGameOver.transform.parent = this.transform;
        LabelGameOver.transform.localScale = new Vector3(40f, 40f, 0);
        LabelGameOver.transform.localPosition = new Vector3(-26, 0, -1);
        UILabel fnTableName = LabelGameOver.AddComponent<UILabel>();
        fnTableName.font = LabelResult.font;
        fnTableName.color = Color.blue;
        fnTableName.LocaleID = (int)this.gameOverReason;
        fnTableName.effectStyle = UILabel.Effect.Shadow;

        TweenValue tweenValue = TweenValue.Begin(gameObject, 2.0f, 10.0f);
        tweenValue.target = null;
        tweenValue.callWhenFinished = "OnFinishShowLabel";
        tweenValue.eventReceiver = gameObject;

    }

    /// <summary>
    /// Lifts each remaining element 500 units over one second. It then holds deferred character
    /// data back and sends the recorded itemsWay; the reply is handled by OnGetAlchemyResult.
    /// </summary>
    private void OnFinishShowLabel()
    {
        for (int x = 0; x <= Board.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= Board.GetUpperBound(0) + 1; y++)
            {
                if (Board[x, y] != null)
                {
                    Vector3 positionTable = Board[x, y].GetGridPosition();
                    positionTable.y += 500;
                    TweenPosition tempPos = TweenPosition.Begin(Board[x, y].gameObject, 1, positionTable);
                    tempPos.eventReceiver = null;
                    tempPos.callWhenFinished = "";
                    tempPos.from = Board[x, y].GetGridPosition();
                    tempPos.to = positionTable;
                }
            }
        }
        // IsDataReady stays false until the shroom animation ends or the screen is destroyed.
        World.GetCharacter().IsDataReady = false;
        Packet packet = new AlchemyPlayPacket(itemsWay);
        ServerHandler.QueuePacketWithCallback(packet, new EventHandler(this.OnGetAlchemyResult));
    }

    /// <summary>
    /// Server reply to the finished round. itemsWay is cleared first, even if the screen is gone,
    /// and a null reply only logs. A non-dictionary reply, or one without won_money2, ends the flow
    /// and re-enables the start button by essence count. With won_money2, the shroom count is read
    /// (it stays 0 from round start if money2 is absent) and ShowResulte takes over.
    /// </summary>
    private void OnGetAlchemyResult(object sender, EventArgs e)
    {
        itemsWay = string.Empty;
        if (this == null)
        {
            return;
        }
        if (sender == null)
        {
            if (World.UseDebugLog)
                UnityEngine.Debug.LogWarning("AAAAaaaaaa  OnGetAlchemyResult = null");
            return;
        }
        Dictionary<string, object> ht = sender as Dictionary<string, object>;
        if (ht == null)
        {
            gameProcess = false;
            this.SetActiveButtonStart(World.GetCharacter().GetInventory().GetEssenceCount() > 0);
            return;
        }

        if (ht.ContainsKey("alchemy_score")) {
            int score = (int)ht["alchemy_score"];
        }

        if (ht.ContainsKey("won_money2"))
        {
            Dictionary<string, object> dic_won_money2 = (Dictionary<string, object>)ht["won_money2"];

            if (dic_won_money2.ContainsKey("money2"))
            {
                gameSheknul = (int)dic_won_money2["money2"];
            }
            ShowResulte();
            return;
        }
        gameProcess = false;
        int essence = World.GetCharacter().GetInventory().GetEssenceCount();
        this.SetActiveButtonStart(essence > 0);
    }

    /// <summary>
    /// When shrooms were won, saves the current experience. Over 2.5 seconds it then drains the
    /// flask, finishing in OnEndShroomAnimation, and counts from 0 up to the win through
    /// OnChangeShroomWon. With none won, it shows the failure dialog and refreshes the start button
    /// directly.
    /// </summary>
    void ShowResulte()
    {
        if (gameSheknul > 0)
        {
            levelClear = World.GetCharacter().GetExperience();
            World.PlayFx("sfx_synthesize");

            UISlider tempSlider = Colba.GetComponent<UISlider>();
            if (tempSlider != null)
            {
                TweenValue tweenValue = TweenValue.Begin(tempSlider.gameObject, 2.5f, 0);
                tweenValue.from = tempSlider.sliderValue;
                tweenValue.callWhenFinished = "OnEndShroomAnimation";
                tweenValue.eventReceiver = gameObject;

                TweenValueInt tweenValueInt = TweenValueInt.Begin(gameObject, 2.5f, 0, gameSheknul);
                tweenValueInt.target = transform;
                tweenValueInt.functionName = "OnChangeShroomWon";
            }
        }
        else
        {
            WrapWndParams winParams = new WrapWndParams(1657)
            {
                Message = Locale.GetText(1656),
                sound = EDialogSound.ui_neudacha,
                Caption = Locale.GetText(1657),
                Buttons = new ArrayList()
                            {
                                EButton.Ok
                            },
                IconName = "ib_gnome",
                ResultHandler = new ButtonResultHandler(AnswerWindowResulte)
            };
            Dlg.ShowDialogWindowNGUI(winParams);
            int essence = World.GetCharacter().GetInventory().GetEssenceCount();
            this.SetActiveButtonStart(essence > 0);
        }
    }

    /// <summary>
    /// Asks the player to confirm leaving. The answer goes to AnswerWindowCanselProc.
    /// </summary>
    void ShowCanselResulte()
    {
        WrapWndParams winParams = new WrapWndParams(2098)
        {
            Message = Locale.GetText(688),
            sound = EDialogSound.ui_pop_up,
            Caption = Locale.GetText(2098),
            Buttons = new ArrayList()
                            {
                                EButton.Yes,
                                EButton.No
                            },
            IconName = "ib_confirm",
            ResultHandler = new ButtonResultHandler(AnswerWindowCanselProc)
        };
        Dlg.ShowDialogWindowNGUI(winParams);
    }

    /// <summary>
    /// On Yes, and only while round time remains, stops the timer, sends the moves so far without
    /// waiting for a reply and returns to the previous screen. Returns true for every answer.
    /// </summary>
    bool AnswerWindowCanselProc(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            if (World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.alchemy_timer) > 0f)
            {
                World.Instance.TimerServiceInstance.RemoveTimer(ETimer.alchemy_timer);
                Packet packet = new AlchemyPlayPacket(itemsWay);
                ServerHandler.QueuePacket(packet);
                World.GoBackScreen();
            }
        }
        return true;
    }

    /// <summary>
    /// Called by the integer tween with each intermediate count. Sets the label, and sets
    /// experience to levelClear plus that count.
    /// </summary>
    void OnChangeShroomWon(int val)
    {
        if (LabelShrooms != null)
            this.LabelShrooms.text = "+" + val.ToString() + "[i:i_shroo]";
        World.GetCharacter().SetExperience(levelClear + val);
    }

    /// <summary>
    /// Runs after the flask drains. Releases and processes deferred character data, then shows the
    /// success dialog with the count substituted for &amp;value, or the failure dialog, and
    /// refreshes the start button.
    /// </summary>
    void OnEndShroomAnimation()
    {
        if (World.UseDebugLog)
            UnityEngine.Debug.LogWarning("World.m_Char.ProcessDeferredData()");
        World.GetCharacter().IsDataReady = true;
        World.GetCharacter().ProcessDeferredData();
        if (gameSheknul > 0)
        {
            WrapWndParams winParams = new WrapWndParams(1658)
            {
                Message = Locale.GetText(674),
                sound = EDialogSound.ui_uspeh,
                Caption = Locale.GetText(1658).Replace("&value", this.gameSheknul.ToString()),
                Buttons = new ArrayList()
                            {
                                EButton.Ok
                            },
                IconName = "ib_gnome",
                ResultHandler = new ButtonResultHandler(AnswerWindowResulte)
            };
            Dlg.ShowDialogWindowNGUI(winParams);
        }
        else
        {
            WrapWndParams winParams = new WrapWndParams(1657)
            {
                Message = Locale.GetText(1656),
                sound = EDialogSound.ui_neudacha,
                Caption = Locale.GetText(1657),
                Buttons = new ArrayList()
                            {
                                EButton.Ok
                            },
                IconName = "ib_gnome",
                ResultHandler = new ButtonResultHandler(AnswerWindowResulte)
            };
            Dlg.ShowDialogWindowNGUI(winParams);
        }
        int essence = World.GetCharacter().GetInventory().GetEssenceCount();
        this.SetActiveButtonStart(essence > 0);
    }

    /// <summary>
    /// Result dialog handler. Clears the game-over label and gameProcess, then shows the essence
    /// label with text chosen by whether any essence remains.
    /// </summary>
    bool AnswerWindowResulte(object sender, EButton btn)
    {
        if (LabelGameOver != null)
            Destroy(LabelGameOver);
        gameProcess = false;
        int essence = World.GetCharacter().GetInventory().GetEssenceCount();

        LabelNoEssence.gameObject.SetActive(true);
        (LabelNoEssence.GetComponent<UILabel>()).LocaleID = essence == 0 ? 1619 : 1649;
        return true;
    }

    /// <summary>
    /// Reads Board[x, y] as if age1 and age2 had traded places: age1's cell yields age2, and age2's
    /// cell yields age1.
    /// </summary>
    private AlchemyGameElement GetElement(int x, int y, AlchemyGameElement age1, AlchemyGameElement age2)
    {
        if (x == age1.GridX && y == age1.GridY)
        {
            return age2;
        }
        if (x == age2.GridX && y == age2.GridY)
        {
            return age1;
        }
        return Board[x, y];
    }

    /// <summary>
    /// Tests whether placing age2 at age1's cell makes three of age2's kind in a line. It scans up
    /// to three cells each way through that cell, clamped, first across columns and then along the
    /// column. counter counts consecutive matches and resets on a mismatch, so counter &gt; 2 means
    /// three in a row. GetElement supplies the swapped view, which makes age1's own cell count as a
    /// match.
    /// </summary>
    private bool CheckElement(AlchemyGameElement age1, AlchemyGameElement age2)
    {
        int minX = Mathf.Clamp(age1.GridX - 3, 0, Board.GetUpperBound(0));
        int maxX = Mathf.Clamp(age1.GridX + 3, 0, Board.GetUpperBound(0));
        int minY = Mathf.Clamp(age1.GridY - 3, 0, Board.GetUpperBound(0));
        int maxY = Mathf.Clamp(age1.GridY + 3, 0, Board.GetUpperBound(0));



        int counter = 0;
        for (int x = minX; x <= maxX; x++)
        {
            if (GetElement(x, age1.GridY, age1, age2).ItemKind == age2.ItemKind)
            {
                counter++;
                if (counter > 2)
                {
                    return true;
                }
            }
            else
            {
                counter = 0;
            }
        }
        counter = 0;
        for (int y = minY; y <= maxY; y++)
        {
            if (GetElement(age1.GridX, y, age1, age2).ItemKind == age2.ItemKind)
            {
                counter++;
                if (counter > 2)
                {
                    return true;
                }
            }
            else
            {
                counter = 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns the start button's sprite and label white or grey and sets its collider's isTrigger to
    /// the opposite of _enable. Returns early when no button is assigned.
    /// </summary>
    private void SetActiveButtonStart(bool _enable)
    {
        if (ButtonStart == null)
            return;
        ButtonStart.GetComponentInChildren<UISlicedSprite>().color = _enable ? Color.white : Color.grey;
        ButtonStart.GetComponentInChildren<UILabel>().color = _enable ? Color.white : Color.grey;
        ButtonStart.GetComponent<BoxCollider>().isTrigger = !_enable;
    }

    void OnDestroy()
    {
        // Static flags outlive this screen, so they and IsDataReady are reset here.
        AlchemyGameController.gameProcess = false;
        if (World.GetCharacter() != null)
            World.GetCharacter().IsDataReady = true;
        Del10Seconds();
    }

    /// <summary>
    /// Values double as locale IDs for the game-over label. invalid (0) is set at round start,
    /// before any ending is chosen.
    /// </summary>
    private enum GameEndReason
    {
        invalid = 0,
        bytimer = 1647,
        noMoves = 1648,
    }
}
