/*
 * Runs the fair archery minigame screen: a start dialog checks the price and asks the server to
 * start, and a countdown then opens play. NGUI press and drag events aim the bow by turning the
 * touch position into angle and power. Dragging poses the arm and bowstring through a two-joint
 * arm solver, and releasing launches the arrow. OnTargetHit, OnArrowMissed and OnArrowFailed take
 * each shot's outcome. Hits raise a score multiplier that strengthens the wind and raises the
 * wall, Update runs the two-minute clock, and GameOver sends the score and shows the prize dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FairGameBowHandler : BaseScreenHandler
{
    public CharacterBowHandler charHandler;
    public FairBowArrowHandler arrowHandler;
    public FairBowWindHandler windHandler;
    public Transform bow;
    public UISprite spriteBow;
    public UISlicedSprite spriteString1;
    public UISlicedSprite spriteString2;
    public UISprite headSprite;

    /// <summary>
    /// Launch power, 0..66 after clamping in OnDrag, and reset to 0 on release.
    /// </summary>
    public float power = 0;
    /// <summary>
    /// Aim in degrees, clamped to -60..60; positive when the drag is below the shoulder point.
    /// </summary>
    public float angle = 0;

    /// <summary>
    /// Bowstring pull point in the bow's local space; its x moves back by power while drawing.
    /// </summary>
    private Vector3 posString = Vector3.zero;
    /// <summary>
    /// Rest point of the string, also where a reloaded arrow is placed.
    /// </summary>
    private Vector3 posOrig = Vector3.zero;

    public Transform arm1;
    public Transform forearm1;
    public Transform arm2;
    private Vector3 handPossition = Vector3.zero;
    /// <summary>
    /// Defaults only; Start replaces both lengths with the pivot y of each bone's "Sprite" child.
    /// </summary>
    private float lenghtArm1 = 50f;
    private float lenghtFrearm1 = 60f;
    /// <summary>
    /// Set at the end of OnPress, so the release branch still sees the held state.
    /// </summary>
    private bool buttonDown = false;
    private Vector2 posPressed = Vector2.zero;
    private Vector2 posDrag = Vector2.zero;

    public FairBowTargetHandler target;
    public BoxCollider boxCollider;
    public UILabel labelStart;
    private bool bIsGameStarted = false;

    /// <summary>
    /// Static flag, true from Awake until OnDestroy.
    /// </summary>
    public static bool isActive = false;

    /// <summary>
    /// Only x is set in this class; it is passed to the arrow as wind on each launch.
    /// </summary>
    public Vector2 windVector = Vector2.zero;

    public UIDigitLabelGroup scoreDigits;   // Цифровой шрифт для очков
    public UIDigitLabelGroup coeffDigits;   // цифровой шрифт для коэффициента
    public UILabel labelTimer;              // таймер
    public UILabel labelArrowsCount;        // Количество стрел

    public Transform startObject;
    public Transform finishObject;
    public UILabel finishLabel;

    public UIDigitLabel lblStart1;
    public UIDigitLabel lblStart2;

    public UISlicedSprite wall;

    private int m_Score = 0;            // Очки
    /// <summary>
    /// Kept within 1..15; it starts at 1 and grows by 0.5 per bullseye.
    /// </summary>
    private float m_Coeff = 1f;         // Коэфициент, который увеличиает очки за удачный выстрел
    /// <summary>
    /// Seconds left in the round; Update counts it down while play is allowed.
    /// </summary>
    private float endGameTime = 120f;
    private bool bIsGameAllowed = false;

    /// <summary>
    /// Set when the start request is queued, and cleared by the error reply or the finish reply.
    /// </summary>
    internal bool isRequestPending = false; // Служебный флаг показывает, что запрос на игру отправлен серверу и сервер обязан на него ответить

    private int m_Arrows = 20;          // Количество стрел
    private int cntArrowsToAdd = 25;

    /// <summary>
    /// True from a press until a miss or failure resolves the shot; Update waits for it to be false
    /// before ending on time.
    /// </summary>
    private bool isDragAllowed = false;

    public UILabel dbgLabelWind;
    public UILabel dbgLabelWall1;
    public UILabel dbgLabelWall2;
    /// <summary>
    /// Last countdown value seen by GoGoGo, so each digit flips once.
    /// </summary>
    private int cntGo = 4;
    /// <summary>
    /// Built by AniBullet and read by SetValue, so SetValue needs AniBullet to have run first.
    /// </summary>
    private AnimationCurve curveHand1 = null;
    private AnimationCurve curveForeHand1 = null;
    private AnimationCurve curveHand2 = null;
    private int labelArrowValue = 0;
    private void Awake()
    {
        startObject.gameObject.SetActiveRecursively(false);
        finishObject.gameObject.SetActiveRecursively(false);
        scoreDigits.CurrentNumber = 0;
        // coeffDigits holds the multiplier times ten, so 10 means 1.0.
        coeffDigits.CurrentNumber = 10;

        isActive = true;

        dbgLabelWind.text = "Ветер : 0";
        dbgLabelWall1.text = "Стены шанс : 0%";
        dbgLabelWall2.text = "Стены перекрытие: 0%";
    }

    private void OnDestroy()
    {
        isActive = false;
    }

    protected override void Start()
    {
        base.Start();
        posString = spriteBow.transform.localPosition;
        // The string's rest point sits 26 units left of the bow sprite; posOrig keeps a copy
        // because posString changes while drawing.
        posString.x -= 26;
        posOrig = posString;
        lenghtArm1 = arm1.transform.FindChild("Sprite").GetComponent<UISprite>().customPivot.y;
        lenghtFrearm1 = forearm1.transform.FindChild("Sprite").GetComponent<UISprite>().customPivot.y;
        World.ToggleTransition(false);
        GameReady();
    }

    private void GameReady()
    {
        WrapWndParams wp = new WrapWndParams(S.POPUP_TITLE_FAIR_MG);
        wp.Message = Locale.GetText(S.POPUP_CAPTION_FAIR_MG);
        // The price replaces "&value" inside an NGUI colour tag pair, [hex]...[-].
        wp.Caption = Locale.GetText(S.POPUP_TITLE_FAIR_MG) + "\n" + Locale.GetText(S.POPUP_TEXT_FAIR_MG).Replace("&value", "[ebb31b]"+World.UserFortuneInfo().PriceForGame.ToString()+"[-]");
        wp.IconName = "ib_fairgirl";
        wp.Buttons = new ArrayList() { EButton.Start, EButton.Back };
        wp.ResultHandler = OnStartAcceptClick;
        Dlg.ShowDialogWindowNGUI(wp);
    }

    private bool OnStartAcceptClick(object sender, EButton btn)
    {
        if (btn == EButton.Back)
        {
            World.GoBackScreen();
        }
        else
        {
            // Local check against spare money before anything is sent; the server reply is still
            // checked for a funds error.
            if (World.UserFortuneInfo().PriceForGame > World.GetCharacter().GetSpareMoney())
            {
                WrapWndParams wp2 = new WrapWndParams(S.NOT_ENOUGH_MONEY);
                wp2.Message = Locale.GetText(S.POPUP_CAPTION_ERROR);
                wp2.Caption = Locale.GetText(S.NOT_ENOUGH_MONEY);
                wp2.IconName = "ib_fairgirl";
                wp2.Buttons = new ArrayList() { EButton.Back };
                wp2.ResultHandler = OnErrorClick;
                Dlg.ShowDialogWindowNGUI(wp2);
            }
            else
            {
                isRequestPending = true;
                Packet p = new StartArcherPacket();
                ServerHandler.QueuePacketWithCallback(p, Handler_OnStartMiniGame);
            }
        }
        return true;
    }

    private void Handler_OnStartMiniGame(object sender, EventArgs e)
    {
        // Unity's overloaded equality makes a destroyed component equal null, so a reply arriving
        // after the screen closed is ignored.
        if(this == null)
        {
            return;
        } 
        if (sender is ServerErrorResponse) //если вернулась ошибка
        {
            ServerErrorResponse resp = (ServerErrorResponse)sender;
            ERROR_TYPE eT = resp.ErrorType;
            // The funds error shows its own caption; any other error type shows a general error.
            int caption = eT == ERROR_TYPE.BOW_NOT_ENOUGH_FUNDS ? S.NOT_ENOUGH_MONEY : S.POPUP_CAPTION_ERROR;
            WrapWndParams wp2 = new WrapWndParams(caption);
            wp2.Message = Locale.GetText(S.POPUP_CAPTION_ERROR);
            wp2.Caption = Locale.GetText(caption);
            wp2.IconName = "ib_fairgirl";
            wp2.Buttons = new ArrayList() { EButton.Back };
            wp2.ResultHandler = OnErrorClick;
            Dlg.ShowDialogWindowNGUI(wp2);
            isRequestPending = false;
        }
        else
        {
            OnStart();
        }
    }

    private void OnStart()
    {
        dbgLabelWind.text = "Ветер : 0";
        dbgLabelWall1.text = "Стены шанс : 0%";
        dbgLabelWall2.text = "Стены перекрытие: 0%";
        finishObject.gameObject.SetActiveRecursively(false);
        GameRestart();
        addGo();
   }

    private void GameRestart()
    {
        endGameTime = 120f;
        labelTimer.color = Color.white;
        TimeSpan ts = TimeSpan.FromSeconds(endGameTime);
        // Example: 120 seconds formats as "02:00".
        labelTimer.text = ts.Minutes.ToString().PadLeft(2, '0') + ":" + ts.Seconds.ToString().PadLeft(2, '0');

        m_Arrows = 20;
        // windVector.x takes the power the wind handler returns for level 0.
        windVector.x = SetWindPower(0);

        arrowHandler.Wind = Vector2.zero;
        labelArrowsCount.text = "20";
        scoreDigits.CurrentNumber = 0;
        coeffDigits.CurrentNumber = 10;
        m_Score = 0;
        m_Coeff = 1;
        isDragAllowed = false;
    }

    /// <summary>
    /// Shows the start panel, sets the wall to base height 80, sets lblStart1 to 0 and lblStart2 to
    /// 3 turning to 2, then starts a 4-second value tween from 5 that feeds GoGoGo and ends in
    /// OnEndGoProcess.
    /// </summary>
    private void addGo()
    {
        startObject.gameObject.SetActiveRecursively(true);
        wall.transform.GetComponent<FairBowTargetHandler>().AnimateScale(80f, 1f);
        lblStart1.autoRecalc = false;
        lblStart1.SetCurrentDigit(0);
        lblStart1.SetNextDigit(0);
        lblStart1.ResetDigits();
        lblStart2.autoRecalc = false;
        lblStart2.SetCurrentDigit(3);
        lblStart2.SetNextDigit(2);        
        lblStart2.ResetDigits();
        
        cntGo = 4;

        TweenValue tween = TweenValue.Begin(gameObject, 4f, 0);
        tween.from = 5;
        tween.callWhenFinished = "OnEndGoProcess";
        tween.customFunction = "GoGoGo";
        tween.eventReceiver = gameObject;
        tween.target = transform;
    }

    private void GoGoGo(int value)
    {
        // Reaching 1 opens play at once; OnEndGoProcess also runs as the tween's finish callback.
        if (value == 1)
        {
            OnEndGoProcess();
        }
        // Flips lblStart2 once per new value above 1, from value to value-1; e.g. 3 shows 3
        // turning to 2.
        if (value > 1 && cntGo != value)
        {
            lblStart2.autoRecalc = false;
            lblStart2.SetCurrentDigit(value);
            lblStart2.SetNextDigit(value - 1);
            lblStart2.ResetDigits();
            lblStart2.DigitProcess();
        }
        cntGo = value;
    }

    /// <summary>
    /// Update starts the clock only after this sets bIsGameAllowed.
    /// </summary>
    private void OnEndGoProcess()
    {
        startObject.gameObject.SetActiveRecursively(false);

        SetArrowCollider(true);
        bIsGameAllowed = true;
    }

    private bool OnErrorClick(object sender, EButton btn)
    {
        World.GoBackScreen();
        return true;
    }

    private void OnPress(bool _pressed)
    {
        // New presses are ignored until play opens, but a release is still handled so a held draw
        // can finish.
        if(_pressed && !bIsGameAllowed)
        {
            return;
        }
        if (buttonDown == false && _pressed == true)
        {
            posPressed = UICamera.currentTouch.pos;
            posDrag = posPressed;
            isDragAllowed = true;
        }
        // Releasing a held press fires: the arrow moves under this screen at the target's depth,
        // takes the current wind, and launches with the last angle and power.
        if (buttonDown == true && _pressed == false)
        {
            arrowHandler.transform.parent = transform;
            TransformTools.LocalPositionZ(arrowHandler.transform, target.transform.localPosition.z);
            arrowHandler.Wind = windVector;
            arrowHandler.Launch(angle, power);

            // Reset before redrawing, so the string returns straight and the arrow is not moved.
            power = 0f;
            
            boxCollider.isTrigger = true;
            AniBullet();
            DrawPullstring(false);
            World.PlayFx("mg_archery_shot");
        }
        buttonDown = _pressed;
    }

    private void OnDrag(Vector2 delta)
    {
        if (!buttonDown)
        {
            return;
        }
        posDrag = UICamera.currentTouch.pos;
        Vector3 pos = Camera.mainCamera.WorldToScreenPoint(arm2.position);
        // Drags to the right of the shoulder (arm2) are ignored and keep the last aim.
        if (posDrag.x > pos.x)
        {
            return;
        }
        Vector2 center = new Vector2(pos.x, pos.y);
        center.y -= 20f;
        // Example: dragging straight left of the point gives 180 from Vector2.Angle and an aim of
        // 0; dragging 45 degrees down-left gives 135 and an aim of 45.
        angle = 180f - (Vector2.Angle(Vector2.right, (posDrag - center).normalized));
        // Screen y grows upward, so a drag above the point makes the angle negative.
        if (posDrag.y > center.y)
        {
            angle *= -1;
        }
        // 0.44 per pixel: a 100-pixel drag gives 44, and anything past 150 pixels is clamped to
        // 66.
        power = 0.44f * Vector2.Distance(posDrag, center);
        power = Mathf.Clamp(power, 0, 66f);
        angle = Mathf.Clamp(angle, -60, 60);
        OnDragProcess();
    }

    private void OnDragProcess()
    {
        DrawPullstring(true);
    }

    /// <summary>
    /// Redraws the pose from power and angle: head sprite, bow arm, head tilt of 0.4 times the
    /// angle, both string halves turned and stretched to the pull point, and the drawing hand
    /// placed there.
    /// </summary>
    private void DrawPullstring(bool withArrow)
    {
        headSprite.spriteName = charHandler.GetBaseAtlasName() + (power > 40 ? "_head_angry" : "_head");
        SetRotateHand(angle);
        TransformTools.LocalRotateZ(headSprite.transform.parent, angle*0.4f);
        posString.x = posOrig.x - power;
        // Each half's length is its y scale, so the scale equals the distance from its anchor to
        // the pull point.
        TransformTools.LocalRotateZ(spriteString1.transform, -1 * Vector3.Angle(Vector3.down,(posString-spriteString1.transform.localPosition).normalized));
        TransformTools.LocalScaleY(spriteString1.transform, Vector3.Distance(posString, spriteString1.transform.localPosition));
        TransformTools.LocalRotateZ(spriteString2.transform, Vector3.Angle(Vector3.down, (spriteString2.transform.localPosition - posString).normalized));
        TransformTools.LocalScaleY(spriteString2.transform, Vector3.Distance(posString, spriteString2.transform.localPosition));
        SetPowerHand(bow.transform.TransformPoint(posString));
        if (withArrow)
        {
            // The arrow sits at 74 minus power, so at power 66 its x is 8.
            TransformTools.LocalPositionX(arrowHandler.transform,74f - power);
        }
    }

    public void SetRotateHand(float angle)
    {
        TransformTools.LocalRotateZ(arm2, 60 + angle);
    }

    /// <summary>
    /// Two-bone law of cosines: the hand point goes into the shoulder's parent space with a (6,-6)
    /// offset, the elbow angle comes from both bone lengths and the distance, then the shoulder
    /// angle. Example: lengths 50 and 60 at distance 110 give cos -1, elbow 180, forearm z 0
    /// (straight); at 120 the cosine falls below -1, Acos returns NaN and the pose is left as is.
    /// </summary>
    public void SetPowerHand(Vector3 _handPosition)
    {
        handPossition = arm1.transform.parent.InverseTransformPoint(_handPosition) + new Vector3(6f, -6f, 0);
        Vector3 point1 = arm1.transform.localPosition;
        Vector3 point2 = handPossition;
        float hip = lenghtArm1;
        float hip2 = lenghtFrearm1;
        float tmpalfa = Vector2.Angle(Vector3.down, (point2 - point1).normalized);
        float distBetweenPoints = Vector2.Distance(point1, point2);
        float devalpha1 = (hip * hip + hip2 * hip2 - distBetweenPoints * distBetweenPoints) / (2 * hip * hip2);
        float alphaForeArm = Mathf.Acos(devalpha1) * 180 / Mathf.PI;
        if (float.IsNaN(alphaForeArm))
        {
            return;
        }
        forearm1.localEulerAngles = new Vector3(0, 0, 180 - alphaForeArm);
        float devAlpha2 = (hip * hip - hip2 * hip2 + distBetweenPoints * distBetweenPoints) / (2 * hip * distBetweenPoints);
        float alphaArm = Mathf.Acos(devAlpha2) * 180 / Mathf.PI;
        if (float.IsNaN(alphaArm))
        {
            return;
        }
        // Direction to the hand measured from straight down, less the shoulder's inner angle.
        arm1.localEulerAngles = new Vector3(0, 0, tmpalfa - alphaArm);
    }

    /// <summary>
    /// Puts a reloaded arrow back on the bow at the rest point, full and opaque, and marks the game
    /// started only while time remains.
    /// </summary>
    private void AniInitBullet()
    {
        arrowHandler.transform.parent = bow.transform;
        arrowHandler.transform.localScale = Vector3.one;
        arrowHandler.transform.localPosition = posOrig;
        arrowHandler.sprite.fillAmount = 1f;
        TransformTools.LocalRotateZ(arrowHandler.transform, 0);
        if (endGameTime > 0)
        {
            bIsGameStarted = true;
        }
       // Power was reset on release, so x is usually 70 here.
       TransformTools.LocalPositionX(arrowHandler.transform, 70f - power);
       arrowHandler.sprite.alpha = 1f;
    }

    private void AniBullet()
    {        
        float forearmNeededAngle;
        // Euler z reads 0..360, so above 200 the target -32 is written as 328 to turn the short
        // way; e.g. from 340 it turns 12 degrees instead of 372.
        if (arm1.localEulerAngles.z > 200)
        {
            forearmNeededAngle = 360-32;
        }
        else
        {
            forearmNeededAngle = -32;
        }
        // These 0.8-second curves bring the arms back to rest: upper arm to -32, forearm to 70,
        // bow arm to 1.5 degrees.
        curveHand1 = new AnimationCurve(new Keyframe(0, arm1.localEulerAngles.z), new Keyframe(0.8f, forearmNeededAngle));
        curveForeHand1 = new AnimationCurve(new Keyframe(0, forearm1.localEulerAngles.z), new Keyframe(0.8f, 70));
        curveHand2 = new AnimationCurve(new Keyframe(0, arm2.localEulerAngles.z), new Keyframe(0.8f, 1.5f)); 
        // Tween duration comes from the curves' end key time, 0.8.
        TweenValue tween = TweenValue.Begin(gameObject, curveHand1.keys[1].time, curveHand1.keys[1].time);
        tween.from = 0;
        tween.target = transform;
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "OnFinishResetHero";        
    }

    /// <summary>
    /// Poses all three bones at curve time val, in 0..0.8.
    /// </summary>
    private void SetValue(float val)
    {
        TransformTools.LocalRotateZ(arm1, curveHand1.Evaluate(val));
        TransformTools.LocalRotateZ(forearm1, curveForeHand1.Evaluate(val));
        TransformTools.LocalRotateZ(arm2, curveHand2.Evaluate(val));
    }

    private void OnFinishResetHero()
    {
    }

    internal void OnArrowMissed()
    {
        // A miss shows the sad head, reloads, and costs an arrow.
        headSprite.spriteName = charHandler.GetBaseAtlasName() + "_head_sad";
        AniInitBullet();
        SetArrowsCount();
        SetArrowCollider(true);
        isDragAllowed = false;
    }

    internal void OnTargetHit(int category)
    {
        // Categories 1, 2 and 3 score 100, 50 and 20; any other category scores 0.
        int score = 0;
        switch(category)
        {
            case 1: score = 100;
                break;
            case 2: score = 50;
                break;
            case 3: score = 20;
                break;
        }

        World.PlayFx("mg_archery_hit");
        World.PlayFx("mg_archery_score");
        // Uses the multiplier from before this hit's bonus: at 2.5, a category 2 hit gives 125.
        score = (int)(score * m_Coeff);
        m_Score += score;
        scoreDigits.CurrentNumber = m_Score;

        target.ShowScore(score);

        // Only a bullseye raises the multiplier, and it costs no arrow; other hits do.
        if (category == 1)
        {
            m_Coeff += 0.5f;
            m_Coeff = Mathf.Clamp(m_Coeff, 1f, 15f);

            // From multiplier 3 the wind level is its whole part minus 2; e.g. 4.5 gives level 2.
            if ((int)m_Coeff > 2)
                windVector.x = SetWindPower((int)m_Coeff - 2);
        }
        else
        {
            SetArrowsCount();
        }

        // Chance of the wind flipping: 5 until the multiplier reaches 5, then (multiplier - 4)
        // times 10; e.g. 6.5 gives 25.
        int wind_hit_percent = 5;
        if ((int)m_Coeff >= 5)
            wind_hit_percent = (int)((m_Coeff - 4f) * 10f);

        float wall_percent = 0;
        // Wall overlap fraction from multiplier 7 is the whole part minus 6, in tenths; e.g. 8.5
        // gives 0.2.
        if ((int)m_Coeff >= 7)
        {
            wall_percent = ((int)m_Coeff - 6f)*10f/100;
        }

        // From multiplier 3 the wall shows with a chance of (whole part - 2) times 5 percent, e.g.
        // 10 percent at 4.x; when the roll fails, CalcWallHeigth returns it to base height.
        if ((int)m_Coeff >= 3)
        {
            //передвигаем стену
            float wallHitHeigthOffsetPercentage = ((int)m_Coeff - 2f) * 5;
            dbgLabelWall1.text = "Стены шанс : " +wallHitHeigthOffsetPercentage.ToString() + "%";
            bool showWall = UnityEngine.Random.Range(0f, 100f) <= wallHitHeigthOffsetPercentage;
            CalcWallHeigth(wall_percent, showWall);
        }

        // A successful flip copies the handler's new power into the wind used by the next launch.
        if (windHandler.TryFlipWind(wind_hit_percent))
        {
            windVector.x = windHandler.windPower;
        }
       dbgLabelWind.text = "Ветер : " + windHandler.windPower.ToString();
       dbgLabelWall2.text = "Стены перекрытие: " + (wall_percent * 100f) + "%";
        // Shown times ten, so 1.5 reads 15.
        coeffDigits.CurrentNumber = (int)(m_Coeff * 10);
    }

    /// <summary>
    /// Works in screen pixels from the bow arm: takes points 60 px below and at 60 px above the
    /// target, finds their heights at the wall's x distance by the tangent of their angles from
    /// horizontal, and sizes the wall to that span plus the given fraction of it.
    /// </summary>
    private void CalcWallHeigth(float percent, bool showWall)
    {
        string log = "CalckWallHeigth    percent = " + percent + "  showWall = " + showWall;
        if (World.UseDebugLog)
            Debug.LogWarning(log);
        // Without a wall, the scale goes back to base height 80 over one second.
        if (!showWall)
        {
            wall.transform.GetComponent<FairBowTargetHandler>().AnimateScale(80f, 1f);
            return;
        }
        Vector3 start = Camera.mainCamera.WorldToScreenPoint(arm2.position);
        Vector3 wallPos = Camera.mainCamera.WorldToScreenPoint(wall.transform.position);
        Vector3 target_noWall = Camera.mainCamera.WorldToScreenPoint(transform.TransformPoint(target.targetPosition));
        Vector3 target_highWall = target_noWall;
        Vector3 target_lowLwall = target_noWall;

        target_noWall.y -= 60;
        target_highWall.y += 60;

        float devAngle = Vector3.Angle(Vector3.right, (target_noWall - start).normalized);
        float devAngle1 = Vector3.Angle(Vector3.right, (target_highWall - start).normalized);
        float devAngle2 = Vector3.Angle(Vector3.right, (target_lowLwall - start).normalized);
        float wallDist = (wallPos.x - start.x);
        float topHeigth = wallDist * Mathf.Tan(devAngle * Mathf.Deg2Rad);
        float botHeight = wallDist * Mathf.Tan(devAngle1 * Mathf.Deg2Rad);
        float neededWallHeigth = 0f;
         //автоматически относительно центра
        if (target_noWall.y < start.y && target_highWall.y > start.y)
        {
            neededWallHeigth = topHeigth + botHeight;
        }
        else
        {
            neededWallHeigth = Mathf.Abs(topHeigth - botHeight);
        }
        
        // 160 is the base height, moved by topHeigth in a direction set by which side of the
        // shoulder the lower point lies on, then raised by the overlap fraction of the span; the
        // change animates over the target's move time.
        float neededWallHeigthTarget = target_noWall.y < start.y ? 160f - topHeigth + neededWallHeigth * percent : 160f + topHeigth + neededWallHeigth * percent;
        wall.transform.GetComponent<FairBowTargetHandler>().AnimateScale(neededWallHeigthTarget, target.moveDuration);
    }

    /// <summary>
    /// A failed shot reloads without costing an arrow.
    /// </summary>
    internal void OnArrowFailed()
    {
        AniInitBullet();
        isDragAllowed = false;
    }

    /// <summary>
    /// Does nothing once time is up; otherwise can=true makes the collider solid and false makes it
    /// a trigger.
    /// </summary>
    internal void SetArrowCollider(bool can)
    {
        if(endGameTime > 0)
        {
            boxCollider.isTrigger = !can;
        }
    }

    /// <summary>
    /// Called once per spent arrow; GameOver fires when the count reaches exactly zero, and the
    /// label then shows 0.
    /// </summary>
    private void SetArrowsCount()
    {
        m_Arrows--;
        if (m_Arrows == 0)
        {
            GameOver();
        }
        labelArrowsCount.text = m_Arrows.ToString();
    }

    private void Update()
    {
        if (bIsGameAllowed)
        {
            endGameTime -= Time.deltaTime;
            if (endGameTime <= 0f)
            {
                endGameTime = 0;
                // At zero the round ends only when no shot is in progress; the clock holds at 0
                // until then.
                if (!isDragAllowed)
                {
                    bIsGameAllowed = false;
                    GameOver();
                }
            }
            TimeSpan ts = TimeSpan.FromSeconds(endGameTime);
            labelTimer.text = ts.Minutes.ToString().PadLeft(2, '0') + ":" + ts.Seconds.ToString().PadLeft(2, '0');
            // Example: 9.4 seconds shows 00:09 in red.
            labelTimer.color = (ts.TotalSeconds <= 10) ? Color.red : Color.white;
        }
        else
        {
            // Runs every frame while play is closed.
            SetArrowCollider(false);
        }
    }

    private void GameOver()
    {
        bIsGameAllowed = false;
        SetArrowCollider(false);
        finishObject.gameObject.SetActiveRecursively(true);
        // The message depends on whether the arrows ran out or the time did.
        finishLabel.text = (m_Arrows <= 0) ? Locale.GetText(S.FAIR_MG_OUT_OF_ARROWS) : Locale.GetText(S.DONE);
        Packet p = new FinishArcherPacket(m_Score);
        ServerHandler.QueuePacketWithCallback(p, handler_onFairFinished);
    }

    private void handler_onFairFinished(object sender, EventArgs e)
    {
        // Ignores replies after the screen is destroyed, and empty replies.
        if(this == null || sender == null)
        {
            return;
        }
        int win_money = 0;
        // The prize is read from "money2" when the reply is a dictionary; any other reply counts
        // as 0.
        if (sender is Dictionary<string, object>)
        {
            Dictionary<string, object> d = (Dictionary<string, object>)sender;

            if (d.ContainsKey("money2"))
            {
                win_money = (int)d["money2"];
            }
        }
        OnEndShowFinishPanel(win_money);
        isRequestPending = false;
    }

    private void OnEndShowFinishPanel(int win_money)
    {
        WrapWndParams wp = new WrapWndParams(S.POPUP_CAPTION_FAIR_MG_GAME_OVER);
        wp.Message = Locale.GetText(S.POPUP_CAPTION_DONE);
        // A zero prize shows the no-win text; otherwise the amount replaces "&value".
        if (win_money == 0)
        {
            wp.Caption = Locale.GetText(S.FAIR_MG_GAME_OVER_NO_WIN);
        }
        else
        {
            wp.Caption = Locale.GetText(S.POPUP_CAPTION_FAIR_MG_GAME_OVER).Replace("&value", win_money.ToString());
        }
        wp.IconName = "ib_fairgirl";
        wp.Buttons = new ArrayList() { EButton.GoAgain, EButton.Back };
        wp.ResultHandler = OnGameOverClick;
        Dlg.ShowDialogWindowNGUI(wp);
    }

    private bool OnGameOverClick(object sender, EButton btn)
    {
        if (btn == EButton.GoAgain)
        {
            // Go again repeats the start button path, including the price check and a new start
            // request.
            OnStartAcceptClick(null, EButton.Start);
            return true;
        }
        World.GoBackScreen();
        return true;
    }

    /// <summary>
    /// Turns the remaining arrows into time: it closes play, tweens an int from 0 to the arrow
    /// count at 0.2 seconds per arrow, and then reopens play; with no arrows left it ends the game
    /// instead.
    /// </summary>
    private void OnAfterTutorial()
    {
        bIsGameAllowed = false;
        if(m_Arrows == 0)
        {
            GameOver();
            return;
        }
        SetArrowCollider(false);
        labelArrowValue = 0;
        TweenValueInt tween = TweenValueInt.Begin(gameObject, m_Arrows * 0.2f, 0, m_Arrows);
        tween.functionName = "SetValue2";
        tween.target = transform;
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "OnEndPhase2Intro";
    }

    private void SetValue2(int val)
    {
        // Each new value adds 5 seconds and counts the label down; e.g. 4 arrows add up to 20
        // seconds over 0.8 seconds.
        if (labelArrowValue != val)
        {
            endGameTime += 5;
            TimeSpan ts = TimeSpan.FromSeconds(endGameTime);
            labelTimer.color = Color.yellow;
            labelTimer.text = ts.Minutes.ToString().PadLeft(2, '0') + ":" + ts.Seconds.ToString().PadLeft(2, '0');
            labelArrowsCount.text = (m_Arrows - val).ToString();
            labelArrowValue = val;
        }
    }

    private void OnEndPhase2Intro()
    {
        SetArrowCollider(true);
        // m_Arrows itself was not reduced, so the label returns to the full count.
        labelArrowsCount.text = m_Arrows.ToString();
        bIsGameAllowed = true;
    }

    /// <summary>
    /// Returns the power the wind handler actually set for this level.
    /// </summary>
    private int SetWindPower(int windPower)
    {
        return windHandler.SetWindPower(windPower);
    }
}
