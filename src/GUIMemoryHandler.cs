/*
 * Builds and runs a memory card board. Init picks random distinct icon names, assigns each to two
 * cells, and creates a card object per cell inside rect. A 3 s tween then broadcasts Hide so every
 * card turns face down. After that, each card clicked face up reports through the static instance
 * to SelectElement. SelectElement keeps at most two picks, locks matching pairs, and flips
 * mismatches back on the next click.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class GUIMemoryHandler : GUIQusetGameBase {

    public override EQuestGame questGame {
        get {

            return EQuestGame.hidden_object;
        }
    }

    /// <summary>
    /// Set in Awake; cards reach the board through it, so only one board can work at a time.
    /// </summary>
    internal static GUIMemoryHandler instance = null;
    private GUIMemoryElementHandler[,] array = new GUIMemoryElementHandler[0, 0];
    private List<string> possibleIconList = new List<string>();
    private List<string> icons = new List<string>();
    private int[,] values = new int[0, 0];

    private float w;
    private float h;

    public Vector2 size = new Vector2(4, 4);

    private float sw;
    private float sh;

    public Rect rect = new Rect(-300, 180, 600, 360);

    private Vector2 iconSize = new Vector2(100, 100);

    public UIAtlas atlas;

    private float startX;
    private float startY;

    void Awake() {
        instance = this;
    }

    void Start() {
        Init();
    }

    private void Init() {
        GeneratePossibleIconList();
        GenerateIconList();
        
        // With the default rect 600×360 and size 4×4, a cell is 150×90. The card back is 80% of
        // that (120×72), and centers start at (-225, 135).
        w = rect.width / size.x;
        h = rect.height / size.y;

        sw = w * 0.8f;
        sh = h * 0.8f;

        startX = rect.x + w * 0.5f;
        startY = rect.y - h * 0.5f;

        // size is truncated to ints here and in GenerateIconList; values and icons must be
        // generated first because the loop reads both.
        array = new GUIMemoryElementHandler[(int)size.x, (int)size.y];

        for (int i = 0; i < (int)size.x; i++) {
            for (int j = 0; j < (int)size.y; j++) {
                int id = values[i, j];
                array[i, j] = CreateElement(i, j, id, icons[id]);
            }
        }

        // The 3 s tween shows all cards face up before OnEndShowTime hides them.
        TweenValue tween = TweenValue.Begin(gameObject, 3f, 1f);
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "OnEndShowTime";

    }

    private void OnEndShowTime() {
        // BroadcastMessage reaches every card child, so all cards turn face down together.
        gameObject.BroadcastMessage("Hide");
    }

    private List<GUIMemoryElementHandler> selectedList = new List<GUIMemoryElementHandler>();

    /// <summary>
    /// A third click flips the two earlier picks back and starts a new pair with the clicked card.
    /// Matching ids mark both cards found and clear the list, so they stay face up and no longer
    /// take clicks.
    /// </summary>
    public void SelectElement(GUIMemoryElementHandler el) {

        if (selectedList.Count < 2) {
            selectedList.Add(el);
        }
        else {
            foreach (GUIMemoryElementHandler e in selectedList) {
                e.Hide();
            }
            selectedList.Clear();
            selectedList.Add(el);
        }

        if (selectedList.Count == 2 && selectedList[0].id == selectedList[1].id) {
            selectedList[0].SetFinded();
            selectedList[1].SetFinded();
            selectedList.Clear();
        }
    }

    private GUIMemoryElementHandler CreateElement(int x, int y, int id, string icon) {
        // The name is the zero-padded column then row, for example cell (3,1) becomes "0301".
        GameObject go = new GameObject(x.ToString().PadLeft(2, '0') + y.ToString().PadLeft(2, '0'));
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        GUIMemoryElementHandler el = go.AddComponent<GUIMemoryElementHandler>();

        el.id = id;
        el.icon = NGUITools.AddWidget<UITexture>(go);
        el.icon.transform.localScale = iconSize;
        el.icon.maxHeight = sh * 0.8f;
        el.icon.maxWidth = sw * 0.8f;
        el.icon.useMaxHeight = true;
        el.icon.m_UseAutoPixelPerfect = true;
        el.icon.TextureName = icon;
        el.icon.transform.localPosition = new Vector3(0f, 0f, -1f);

        el.elementBackBg = NGUITools.AddWidget<UISlicedSprite>(go);
        el.elementBackBg.transform.localScale = iconSize;
        el.elementBackBg.atlas = atlas;
        el.elementBackBg.spriteName = "arena_skill_icon";
        el.elementBackBg.transform.localScale = new Vector3(sw, sh, 1);
        el.elementBackBg.transform.localPosition = new Vector3(0f, 0f, 0f);

        // A collider is added so the card receives the OnClick message.
        NGUITools.AddWidgetCollider(go).isTrigger = false;
        // Rows go downward in y: with the defaults, cell (3,3) sits at (225, -135).
        go.transform.localPosition = new Vector3(startX + x * w, startY - h * y, 0);
        return el;
    }

    /// <summary>
    /// Builds 404 candidate names from prefixes with three-digit numbers, for example "i_001"
    /// through "i_009".
    /// </summary>
    private void GeneratePossibleIconList() {
        possibleIconList = new List<string>();
        for (int i = 1; i <= 9; i++) {
            possibleIconList.Add("i_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 10; i++) {
            possibleIconList.Add("mi_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 79; i++) {
            possibleIconList.Add("a_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 79; i++) {
            possibleIconList.Add("h_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 62; i++) {
            possibleIconList.Add("s_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 125; i++) {
            possibleIconList.Add("w_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 10; i++) {
            possibleIconList.Add("xa_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 10; i++) {
            possibleIconList.Add("xs_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 10; i++) {
            possibleIconList.Add("xh_" + i.ToString().PadLeft(3, '0'));
        }

        for (int i = 1; i <= 10; i++) {
            possibleIconList.Add("xw_" + i.ToString().PadLeft(3, '0'));
        }

    }

    private void GenerateIconList() {
        // Half the cell count, as distinct icons: 8 for 4×4. For 3×3, (int)4.5 gives 4.
        int count = (int)(size.x * size.y * 0.5f);

        icons = new List<string>();

        for (int i = 0; i < count; i++) {
            string icon = possibleIconList[Random.Range(0, possibleIconList.Count)];
            // Redraws until the name is new, so icons holds no duplicates.
            while (icons.Contains(icon)) {
                icon = possibleIconList[Random.Range(0, possibleIconList.Count)];
            }
            icons.Add(icon);
        }

        values = new int[(int)size.x, (int)size.y];

        // Ids cycle 0..count-1 in column-major order. For 4×4 that is 0–7 twice, one pair per
        // icon; for 3×3, ids 0,1,2,3,0,1,2,3,0 give id 0 three times.
        int value = 0;
        for (int i = 0; i < (int)size.x; i++) {
            for (int j = 0; j < (int)size.y; j++) {
                values[i, j] = value++;
                if (value >= count) {
                    value = 0;
                }
            }
        }
    }
}
