/*
 * Runs a timed merge puzzle on a grid of cells, with its recipes, window layout and game type
 * supplied from outside or by a subclass. Start shows the window for the current state.
 * OnStartClick checks the character's experience against gameCost, and OnGetGameData then builds
 * the grid, deals a random piece, fills the cost labels and starts the countdown. MoveToElement
 * takes a one-step undo snapshot and tweens the current piece onto a cell. CheckElement, given a
 * cell, finds straight runs of the same element around it and tweens them into that cell when a
 * recipe's minimum is met. Each player action appends a token to the moves log, and Update ends
 * the round when the timer reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class GUIGameForgeHandler : BaseScreenHandler
{
    #region ForgeRecipe class

    /// <summary>
    /// The recipe text always shows three copies of the element, whatever minCount is; element "a"
    /// with result "b" gives "[i:a] + [i:a] + [i:a] = [i:b]".
    /// </summary>
    public class ForgeRecipe
    {
        public string element = string.Empty;
        /// <summary>
        /// Counts the target cell too, which is why CheckElement asks for minCount - 1 matching
        /// neighbours in a line.
        /// </summary>
        public int minCount = 3;
        public string result = string.Empty;
        public string recipe = string.Empty;
        public string sound = string.Empty;

        public ForgeRecipe(string ell, int _minCount, string _result, string _sound)
        {
            element = ell;
            minCount = _minCount;
            result = _result;
            sound = _sound;
            recipe = "[i:" + ell + "] + [i:" + ell + "] + [i:" + ell + "] = [i:" + _result + "]";
        }
    }

    /// <summary>
    /// Keyed by element sprite name. It must hold at least one recipe before a round starts,
    /// because GenerateNextElement and CheckElement read it directly.
    /// </summary>
    private Dictionary<string, ForgeRecipe> _forgeRecipes = null;

    public Dictionary<string, ForgeRecipe> forgeRecipes
    {
        get { return _forgeRecipes; }
        set { _forgeRecipes = value; }
    }
    #endregion

    public abstract EForgeGame forgeGame { get; }

    /// <summary>
    /// Cast to int to pick the entry of windows to show, so this order has to match the order of
    /// that array.
    /// </summary>
    public enum EForgeGameState
    {
        start,
        play,
        result
    }

    private enum EMoveType
    {
        put,
        delete,
        replace,
        undo,
        extraslot
    }

    public UISprite gameSlot;
    public Vector3 gameSlotPosition = Vector3.zero;

    public UISprite exGameSlot;
    public Vector3 exGameSlotPosition = Vector3.zero;

    public UILabel timerLabel;
    public UILabel formulaLabel;

    internal EForgeGameState gameState;

    public Transform[] windows;

    /// <summary>
    /// Columns by rows; both are cast to int when the grid is built, so any fractional part is
    /// dropped.
    /// </summary>
    public Vector2 gameSize = new Vector2(3f, 3f);
    /// <summary>
    /// Cells divide this area evenly: a 300 by 300 rect with a 3 by 3 grid gives cells of 100 by
    /// 100.
    /// </summary>
    public Rect gameRect;
    public Transform elementsGroup;

    /// <summary>
    /// Indexed [x, y], with x the column and y the row.
    /// </summary>
    GameForgeElementHandler[,] elements;

    float w;
    float h;

    public UIAtlas gameAtlas;

    /// COSTS
    public UILabel labelExSlotCost;
    public UILabel labelUndoCost;
    public UILabel labelRemoveCost;
    public UILabel labelRes1Cost;
    public UILabel labelRes2Cost;
    public UILabel labelRes3Cost;

    public UISprite spriteRes1;
    public UISprite spriteRes2;
    public UISprite spriteRes3;

    // buttons
    public Transform buttonRes1;
    public Transform buttonRes2;
    public Transform buttonRes3;

    /// <summary>
    /// Remaining uses of each replacement resource; a click takes one, and InitCostAndLeft disables
    /// the button at zero.
    /// </summary>
    internal int Res1Count;
    internal int Res2Count;
    internal int Res3Count;

    internal int Res1Cost;
    internal int Res2Cost;
    internal int Res3Cost;

    // left
    public UILabel labelRes1Left;
    public UILabel labelRes2Left;
    public UILabel labelRes3Left;

    public ForgeExtraSlotHandler extraSlot;

    // pipe with smoke
    public ParticleEmitter emitterPipe1;
    public ParticleEmitter emitterPipe2;
    public Transform pipes;

    public Transform undoButton;

    public float timerGame;
    /// <summary>
    /// Besides driving the countdown, a value above zero makes OnBack ask for confirmation before
    /// leaving.
    /// </summary>
    float timer = 0f;
    public bool isGame = false;

    /// <summary>
    /// Set in Start; the static MoveToElement and OnLockColliderClick go through it, so the most
    /// recently started handler receives those calls.
    /// </summary>
    public static GUIGameForgeHandler instance = null;

    internal Color hilightColor = Color.white;
    internal float hilightAlpha = 0.65f;

    public Transform deletePanel;

    public List<string> newElementsList = new List<string>();

    #region History
    /// <summary>
    /// Holds exactly one snapshot: the sprite name in each cell (empty for an empty cell) and the
    /// name of the piece waiting to be placed.
    /// </summary>
    public class GameForgeHistory
    {
        public List<string> newElementsList;
        public string[,] elements;
        public string currNewElement;
    }
    GameForgeHistory history;
    #endregion

    // finale
    public ParticleSystem CreateParticleEffect;

    public bool isMyForge;
    public int gameCost = 1;
    /// <summary>
    /// Append-only action log of semicolon-terminated tokens: p and d with coordinates, r with a
    /// resource number, and u, o and s on their own.
    /// </summary>
    private string moves = string.Empty;

    protected override void Start()
    {
        base.Start();
        instance = this;

        SetWindowContent((int)gameState);

        // The extra slot's element stays hidden until OnExtraSlotClick opens the slot.
        extraSlot.element.gameObject.SetActiveRecursively(false);
        deletePanel.gameObject.SetActiveRecursively(false);

        // Undo starts disabled, since there is no snapshot until the first move.
        SetUndoButtonEnable(false);
    }

    void OnBack()
    {
        if (timer > 0f)
        {
            WrapWndParams wrapParams = new WrapWndParams(isMyForge ? 2058 : 2057);
            wrapParams.IconName = isMyForge ? "ib_minion" : "ib_forge_smith";
            wrapParams.Message = Locale.GetText(688);
            wrapParams.Caption = Locale.GetText(isMyForge ? 2058 : 2057);
            wrapParams.sound = EDialogSound.ui_message;
            wrapParams.Buttons = new ArrayList() { EButton.Yes, EButton.No };
            wrapParams.ResultHandler = new ButtonResultHandler(OnExitConfirmDialod);
            Dlg.ShowDialogWindowNGUI(wrapParams);
        }
        else
        {
            World.GoBackScreen();
        }
    }

    bool OnExitConfirmDialod(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            World.GoBackScreen();
        }

        return true;
    }

    void SetWindowContent(int id)
    {
        NGUITools.SetActiveTransform(windows, id);
    }

    void InitGameData()
    {
        // Creates a new handler array on each call.
        elements = new GameForgeElementHandler[(int)gameSize.x, (int)gameSize.y];

        w = gameRect.width / gameSize.x;
        h = gameRect.height / gameSize.y;

        // The float counters go to CreateGameElement, which casts them back to int for the cell
        // indices.
        for (float y = 0f; y < gameSize.y; y++)
        {
            for (float x = 0f; x < gameSize.x; x++)
            {
                CreateGameElement(x, y);
            }
        }
    }

    void CreateGameElement(float x, float y)
    {
        GameObject go = new GameObject("element");
        go.transform.parent = elementsGroup;
        // x runs from the rect's left edge offset by -400, and y is flipped from 240 so row 0 is
        // on top; with gameRect at 0,0 and 100-unit cells, cell (0,0) sits at (-350, 190) and cell
        // (1,2) at (-250, -10).
        go.transform.localPosition = new Vector3(-400f + gameRect.x + w / 2f + w * x, 240f - (gameRect.y + h / 2f + h * y), 0f);
        go.transform.localScale = Vector3.one;

        GameForgeElementHandler el = go.AddComponent<GameForgeElementHandler>();
        // The collider covers the whole cell, so clicks and the raycast in OnLockColliderClick hit
        // anywhere inside it.
        el.boxCollider = NGUITools.AddWidgetCollider(go);
        el.boxCollider.isTrigger = false;
        el.boxCollider.size = new Vector3(w, h, 1f);
        el.x = (int)x;
        el.y = (int)y;
        // The highlight starts fully transparent, draws behind at depth -2, and is 18 units
        // smaller than the cell on each axis.
        el.hilightSprite = NGUITools.AddWidget<UISlicedSprite>(go);
        el.hilightSprite.atlas = gameAtlas;
        el.hilightSprite.spriteName = "white";
        el.hilightSprite.color = hilightColor;
        el.hilightSprite.alpha = 0.0f;
        el.hilightSprite.depth = -2;
        el.hilightSprite.transform.localScale = new Vector3(w - 18f, h - 18f, 1f);

        elements[(int)x, (int)y] = el;
    }

    public void GenerateNextElement()
    {
        // Range with int arguments excludes the upper bound, so every recipe key is equally likely
        // to be picked.
        int index = UnityEngine.Random.Range (0, forgeRecipes.Count);
        // Keys are copied into an array because a Dictionary cannot be read by position.
        string[] s = new string[forgeRecipes.Count];
        forgeRecipes.Keys.CopyTo (s, 0);
        GenerateNewElement (s [index]);
        formulaLabel.text = forgeRecipes [s [index]].recipe;
    }
    public void GenerateNewElement(string spriteName)
    {
        // Each call builds a new sprite object at gameSlotPosition and points gameSlot at it; the
        // previous object is not touched here.
        GameObject go = new GameObject("resource");
        go.transform.parent = elementsGroup;
        go.transform.localPosition = gameSlotPosition;
        go.transform.localScale = Vector3.one;
        UISprite s = go.AddComponent<UISprite>();
        s.atlas = gameAtlas;
        s.spriteName = spriteName;
        s.MakePixelPerfect();
       
        gameSlot = s;
    }

    void OnStartClick()
    {
        // Experience equal to gameCost is enough; only a larger cost shows the refusal dialog and
        // stops the round from starting.
        if (gameCost > World.GetCharacter().GetExperience())
        {
            WrapWndParams wrapParams = new WrapWndParams(2056);
            wrapParams.IconName = "ib_forge_smith_angry";
            wrapParams.Message = Locale.GetText(699);
            wrapParams.Caption = Locale.GetText(2056);
            wrapParams.sound = EDialogSound.ui_negative;
            wrapParams.Buttons = new ArrayList() { EButton.Cave, EButton.Back };
            Dlg.ShowDialogWindowNGUI(wrapParams);

			return;
        }
		// Called directly, so the sender and event arguments are null.
		OnGetGameData(null, null);
    }

    void OnGetGameData(object sender, EventArgs e)
    {
        // The timer is reset and the grid built before OnStartGame sets isGame, so Update's
        // countdown and the button handlers only act once setup is done.
        timer = timerGame;
        gameState = EForgeGameState.play;
        SetWindowContent((int)gameState);
        InitGameData();
        GenerateNextElement();
        InitCostAndLeftValues();
        OnStartGame();
    }

    void InitCostAndLeftValues()
    {
        // These three costs are fixed at "1" and do not come from any field.
        labelExSlotCost.text = Locale.GetText(2019).Replace("&value", "1");
        labelUndoCost.text = Locale.GetText(2019).Replace("&value", "1");
        labelRemoveCost.text = Locale.GetText(2019).Replace("&value", "1");
        InitCostAndLeft(labelRes1Cost, labelRes1Left, Res1Cost, Res1Count, buttonRes1);
        InitCostAndLeft(labelRes2Cost, labelRes2Left, Res2Cost, Res2Count, buttonRes2);
        InitCostAndLeft(labelRes3Cost, labelRes3Left, Res3Cost, Res3Count, buttonRes3);
    }

    void InitCostAndLeft(UILabel lblCost, UILabel lblLeft, int cost, int left, Transform button)
    {
        // The locale templates carry an &value placeholder that is replaced with the number.
        lblCost.text = Locale.GetText(2019).Replace("&value", cost.ToString());
        lblLeft.text = Locale.GetText(2034).Replace("&value", left.ToString());


        // This only disables a button, when it costs more than World.GetCharacter().GetExperience() or none are left.
        if (cost > World.GetCharacter().GetExperience() || left == 0)
        {
            button.GetComponent<UIButton>().SetEnable(false);
            button.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "forge_but_res_dis";
            button.transform.FindChild("Icon").GetComponent<UISprite>().color = Color.gray;
        }
    }

    #region Moves

    public void SetPut(int x, int y)
    {
        // A put at column 2, row 0 appends "p:2,0;".
        moves += "p:" + x + "," + y + ";";
        Debug.LogWarning("MOVES = " + moves);
    }

    public void SetDelete(int x, int y)
    {
        moves += "d:" + x + "," + y + ";";
    }

    public void SetReplace(int resID)
    {
        moves += "r:" + resID + ";";
    }

    public void SetUndo()
    {
        moves += "u;";
    }

    public void SetOpenExtraSlot()
    {
        moves += "o;";
    }

    public void PutToExtraSlot()
    {
        moves += "s;";
    }
    #endregion

    /// <summary>
    /// Opening happens at most once: afterwards the button shows its disabled sprite and is set to
    /// a trigger, the same switch SetUndoButtonEnable uses, and further clicks do nothing because
    /// isOpen is set.
    /// </summary>
    void OnExtraSlotClick(GameObject sender)
    {
        if (!isGame)
            return;

        if (!extraSlot.isOpen)
        {
            sender.GetComponent<UISprite>().spriteName = "forge_but_slot_dis";
            sender.GetComponent<BoxCollider>().isTrigger = true;
            extraSlot.OpenSlot();
            SetOpenExtraSlot();
            extraSlot.element.gameObject.gameObject.SetActiveRecursively(true);
        }
    }

    void OnUndoClick()
    {
        if (!isGame)
            return;

        // The undo token is logged even when RestoreState finds no snapshot and changes nothing.
        SetUndo();
        RestoreState();
    }

    void OnRemoveClick()
    {
        if (!isGame)
            return;

        // The panel stays open until the next click, which OnLockColliderClick handles.
        deletePanel.gameObject.SetActiveRecursively(true);
    }

    void OnExtraSlotInfoClick(GameObject sender)
    {
        ShopPopup(2014, labelExSlotCost);
    }

    void OnUndoInfoClick(GameObject sender)
    {
        ShopPopup(2016, labelUndoCost);
    }

    void OnRemoveInfoClick(GameObject sender)
    {
        ShopPopup(2018, labelRemoveCost);
    }

    void ShopPopup(int localeID, UILabel lbl)
    {
        // The popup is parented to this screen and placed at the label's world position.
        GameObject go = new GameObject("popup");
        go.transform.parent = transform;
        go.transform.position = lbl.transform.position;
        go.transform.localScale = Vector3.one;
        SlotMashinePopup s = go.AddComponent<SlotMashinePopup>();
        s.Init(Locale.GetText(localeID), 60f);
    }

    void OnRes1Click(GameObject sender)
    {
        if (!isGame)
            return;

        // Needs a use left and experience strictly above the cost; otherwise nothing changes
        // beyond the label refresh below.
        if (Res1Count > 0 && Res1Cost < World.GetCharacter().GetExperience())
        {
            Res1Count--;
            SetReplace(1);
            // The replacement is whatever sprite the clicked button's Icon child shows.
            ReplaseCurrElement(sender.transform.FindChild("Icon").GetComponent<UISprite>().spriteName);
        }

        // Runs on every click, so the count and cost labels update even when no replacement
        // happened.
        InitCostAndLeft(labelRes1Cost, labelRes1Left, Res1Cost, Res1Count, sender.transform);
    }

    void OnRes2Click(GameObject sender)
    {
        if (!isGame)
            return;

        if (Res2Count > 0 && Res2Cost < World.GetCharacter().GetExperience())
        {
            Res2Count--;
            SetReplace(2);
            ReplaseCurrElement(sender.transform.FindChild("Icon").GetComponent<UISprite>().spriteName);
        }

        InitCostAndLeft(labelRes2Cost, labelRes2Left, Res2Cost, Res2Count, sender.transform);
    }

    void OnRes3Click(GameObject sender)
    {
        if (!isGame)
            return;

        if (Res3Count > 0 && Res3Cost < World.GetCharacter().GetExperience())
        {
            Res3Count--;
            SetReplace(3);
            ReplaseCurrElement(sender.transform.FindChild("Icon").GetComponent<UISprite>().spriteName);
        }

        InitCostAndLeft(labelRes3Cost, labelRes3Left, Res3Cost, Res3Count, sender.transform);
    }

    /// <summary>
    /// Only the sprite name changes; the same gameSlot object stays in place.
    /// </summary>
    void ReplaseCurrElement(string spriteName)
    {
        gameSlot.spriteName = spriteName;
        gameSlot.MakePixelPerfect();
    }

    /// <summary>
    /// The panel is hidden first, then every collider under the pointer is tested and only the
    /// first occupied cell hit is deleted and logged.
    /// </summary>
    void OnLockColliderClick()
    {
        deletePanel.gameObject.SetActiveRecursively(false);

        Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, 100000f);

        for (int i = 0; i < hits.Length; i++)
        {
            GameForgeElementHandler e = hits[i].transform.GetComponent<GameForgeElementHandler>();
            if (e != null && instance.isGame && e.sprite != null)
            {
                SetDelete(e.x, e.y);
                e.Delete();
                break;
            }
        }
        if (World.UseDebugLog)
            Debug.LogWarning("@@@@@@@@@@@@@@@@@@@@@@@@@@@@");


    }

    /// <summary>
    /// Static so cell handlers can call it without a reference. It does nothing before Start or
    /// when no piece is waiting. The snapshot is taken before the tween, so undo returns the board
    /// to how it was before this move. After 0.3 s the tween calls OnEndTweenPosition on the cell's
    /// object.
    /// </summary>
    public static void MoveToElement(GameForgeElementHandler element)
    {
        if (instance != null && instance.gameSlot != null)
        {
            instance.SaveState();
            element.MarkProcessing();
            TweenPosition twp = TweenPosition.Begin(instance.gameSlot.gameObject, 0.3f, element.transform.localPosition);
            twp.eventReceiver = element.gameObject;
            twp.callWhenFinished = "OnEndTweenPosition";
        }
    }

    /// <summary>
    /// Each of the four scans walks outward and stops at the first empty or different cell, so only
    /// unbroken runs count, and rows and columns are judged separately. With minCount 3 and a piece
    /// at (1,1), matches at (0,1) and (2,1) give two horizontal neighbours, enough to merge; a
    /// single match at (1,0) adds no vertical neighbours.
    /// </summary>
    public void CheckElement(GameForgeElementHandler element)
    {
        string currElName = element.sprite.spriteName;

        if (!forgeRecipes.ContainsKey(currElName))
            return;
       
        ForgeRecipe recept = forgeRecipes[currElName];

        #region Find elements
        // ====== horizontal elements  ======= //
        List<GameForgeElementHandler> horElements = new List<GameForgeElementHandler>();

        for (int i = element.x + 1; i < gameSize.x; i++)
        {
            if (elements[i, element.y].sprite != null && elements[i, element.y].sprite.spriteName == currElName)
            {
                horElements.Add(elements[i, element.y]);
            }
            else
                break;
        }

        for (int i = element.x - 1; i >= 0; i--)
        {
            if (elements[i, element.y].sprite != null && elements[i, element.y].sprite.spriteName == currElName)
            {
                horElements.Add(elements[i, element.y]);
            }
            else
                break;
        }

        // ======= vertical elements ====== //
        List<GameForgeElementHandler> vertElements = new List<GameForgeElementHandler>();

        for (int i = element.y + 1; i < gameSize.y; i++)
        {
            if (elements[element.x, i].sprite != null && elements[element.x, i].sprite.spriteName == currElName)
            {
                vertElements.Add(elements[element.x, i]);
            }
            else
                break;
        }

        for (int i = element.y - 1; i >= 0; i--)
        {
            if (elements[element.x, i].sprite != null && elements[element.x, i].sprite.spriteName == currElName)
            {
                vertElements.Add(elements[element.x, i]);
            }
            else
                break;
        }

        // ======== generate resulting  ====== //

        List<GameForgeElementHandler> gameElements = new List<GameForgeElementHandler>();
        // A line counts only on its own: one match to the side and one above or below gives two
        // lists of one, neither added, and no merge at minCount 3.
        if (horElements.Count >= recept.minCount - 1)
            gameElements.AddRange(horElements);
        if (vertElements.Count >= recept.minCount - 1)
            gameElements.AddRange(vertElements);

        if (gameElements.Count >= recept.minCount - 1)
        {
            // Each neighbour's sprite slides from its own cell into the target over 0.3 s and
            // calls OnEndUnion when it arrives.
            gameElements.ForEach(delegate (GameForgeElementHandler ell)
            {
                ell.MarkProcessing();
                var tw = TweenPosition.Begin(ell.sprite.gameObject, 0.3f, element.transform.localPosition);
                tw.from = ell.transform.localPosition;
                tw.eventReceiver = ell.gameObject;
                tw.callWhenFinished = "OnEndUnion";
            });

            element.MarkProcessing();
			element.pendingFxName = recept.sound;
            // This tween starts and ends at the same position, so all it does is call
            // OnEndUnionMain after 0.4 s, later than the 0.3 s neighbour tweens; the pending
            // sprite and sound are set for that handler.
            TweenPosition t = TweenPosition.Begin(element.gameObject, 0.4f, element.transform.localPosition);
            element.pendingSpriteName = recept.result;
            t.eventReceiver = element.gameObject;
            t.callWhenFinished = "OnEndUnionMain";
        }
        else
        {
            // Only a move that merges nothing leads to the full-board check.
            CheckIsGameOwer();
        }
        #endregion



    }

    /// <summary>
    /// The board is over when no cell is empty. This only clears isGame, which stops the countdown
    /// and blocks the button handlers; it does not call GameOver, so the play window stays shown.
    /// </summary>
    void CheckIsGameOwer()
    {
        bool tf = true;
        for (int i = 0; i < gameSize.y; i++)
        {
            for (int j = 0; j < gameSize.x; j++)
            {
                if (elements[j, i].sprite == null)
                {
                    tf = false;
                    // The break leaves only the inner loop; the outer loop keeps going, but tf
                    // stays false.
                    break;
                }
            }
        }

        if (tf)
        {
            isGame = false;

            if (World.UseDebugLog)
                Debug.LogWarning("################ GAME OVER ##################");
        }
    }

    void Update()
    {
        if (isGame)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                timer = 0f;
                // GameOver clears isGame, so this branch runs only once per round.
                GameOver();
            }

            // With 75.4 seconds left the label reads "01:15", and it turns red at 10 seconds or
            // less.
            TimeSpan time = TimeSpan.FromSeconds(timer);
            timerLabel.text = time.Minutes.ToString().PadLeft(2, '0') + ":" + time.Seconds.ToString().PadLeft(2, '0');
            timerLabel.color = time.TotalSeconds <= 10 ? Color.red : Color.white;
        }
    }

    void OnStartGame()
    {
        PipesEnable(true);
        SmokeEnable(true);

        isGame = true;
    }

    void OnFinishGame()
    {
        PipesEnable(false);
        SmokeEnable(false);
    }

    /// <summary>
    /// Time is up: the game stops and the result window is shown.
    /// </summary>
    void GameOver()
    {
        isGame = false;
        OnFinishGame();
        gameState = EForgeGameState.result;
        SetWindowContent((int)gameState);
    }

    void PipesEnable(bool _enable)
    {
        if (pipes != null)
        {
            // Only the first TweenPosition and the first TweenRotation found under pipes are
            // switched.
            TweenPosition twp = pipes.GetComponentInChildren<TweenPosition>();
            if (twp != null) twp.enabled = _enable;

            TweenRotation twr = pipes.GetComponentInChildren<TweenRotation>();
            if (twr != null) twr.enabled = _enable;
        }
    }

    void SmokeEnable(bool _enable)
    {
        if (emitterPipe1 != null)
        {
            emitterPipe1.enabled = _enable;
            emitterPipe1.emit = _enable;
        }

        if (emitterPipe2 != null)
        {
            // Emission of the second pipe is not set here; OnPipe2 flips it on and off.
            emitterPipe2.enabled = _enable;
        }
    }

    void OnPipe2(TweenPosition tweener)
    {
        if (emitterPipe2 != null)
        {
            // Each call inverts emission, so the second pipe smokes only on alternate calls.
            emitterPipe2.emit = !emitterPipe2.emit;
        }
    }

    void SetUndoButtonEnable(bool _enable)
    {
        if (undoButton == null)
            return;

        // Disabled means a trigger collider and a gray tint; enabled means a solid collider and
        // white.
        undoButton.GetComponent<BoxCollider>().isTrigger = !_enable;
        undoButton.GetComponent<UISprite>().color = _enable ? Color.white : Color.gray;
    }

    /// <summary>
    /// Overwrites any earlier snapshot, so only one step can be undone. The strings are copied into
    /// new lists and arrays, so later board changes do not alter the snapshot.
    /// </summary>
    void SaveState()
    {
        if (history == null)
        {
            history = new GameForgeHistory();
        }
        history.newElementsList = new List<string>();
        newElementsList.ForEach(delegate(string s)
            { history.newElementsList.Add(s); });

        history.elements = new string[(int)gameSize.x, (int)gameSize.y];
        history.currNewElement = gameSlot.spriteName;

        for (int x = 0; x < gameSize.x; x++)
        {
            for (int y = 0; y < gameSize.y; y++)
            {
                GameForgeElementHandler e = elements[x, y];
                history.elements[x, y] = e.sprite == null ? string.Empty : e.sprite.spriteName;
            }
        }

        SetUndoButtonEnable(true);
    }

    void RestoreState()
    {
        if (history == null)
            return;

        for (int x = 0; x < gameSize.x; x++)
        {
            for (int y = 0; y < gameSize.y; y++)
            {
                // An empty string in the snapshot means the cell was empty when saved.
                string n = history.elements[x, y];
                GameForgeElementHandler e = elements[x, y];

                if (e.sprite == null && string.IsNullOrEmpty(n))
                    continue;

                if (e.sprite != null && e.sprite.spriteName == n)
                    continue;

                // Only emptiness is brought back: an empty cell is refilled and a filled cell is
                // cleared, but a cell that now holds a different element than saved keeps it.
                if (e.sprite == null && !string.IsNullOrEmpty(n))
                    e.Create(n);
                else if (e.sprite != null && string.IsNullOrEmpty(n))
                    e.Delete();
            }
        }

        gameSlot.spriteName = history.currNewElement;
        gameSlot.MakePixelPerfect();

        // Clearing the snapshot makes a second undo in a row do nothing until the next move saves
        // again.
        history = null;

        SetUndoButtonEnable(false);
    }

    //finale
   void ShootParticleOnCreateElement(Vector3 pos)
    {
       // Moves the effect to the given local position and emits 100 particles; nothing happens
       // when no effect is assigned.
       if(CreateParticleEffect != null)
       {
           CreateParticleEffect.transform.localPosition = pos;
           CreateParticleEffect.Emit(100);
       }
    }
}
