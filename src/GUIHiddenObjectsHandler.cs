/*
 * Runs a timed hidden-object minigame. It loads a text asset of id and rectangle lines and spawns
 * one textured child per id. Ids listed in the minigame grid get colliders and become targets
 * tracked in findedHO, and all other ids are drawn without colliders and kept in otherHO. Each tap
 * is recorded into moves and costs timer time. Every change writes unfound targets, other ids and
 * moves to PlayerPrefs, which RestoreGame reads back before reloading the asset. When no target is
 * left unfound the moves string goes to the server, and the help button flies a particle along
 * built curves to one unfound target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GUIHiddenObjectsHandler : GUIQusetGameBase
{
	#region public vars
	[SerializeField] TutorPaneMinigame m_Tutor;
	public UILabel labelWords;
	public UIAtlas atlas;
	public Transform buttonHelp;
    public UILabel costHelpLabel;
	public UISprite lockSprite;
	public ParticleSystem particleHepl;
			
	/// <summary>
	/// Keyframes are rebuilt by OnButtonHelpClick and evaluated by UpdateSpline to move the help
	/// particle.
	/// </summary>
	public AnimationCurve curveX = new AnimationCurve(), curveY = new AnimationCurve();
	#endregion
	#region GUIQusetGameBase overrides

	public override EQuestGame questGame
	{
		get
		{
			return EQuestGame.hidden_object;
		}
	}
	#endregion
	#region private vars
	private GUIHiddenObjectsElementHandler[] hiddenObjects;
	/// <summary>
	/// Keys are target ids taken from the grid; a value turns true once Find marks it. The game is
	/// won when no value is false.
	/// </summary>
	private Dictionary<int, bool> findedHO = new Dictionary<int, bool>();
	/// <summary>
	/// Ids present in the asset but not in the grid; they are drawn without a collider.
	/// </summary>
	private List<int> otherHO = new List<int>();
	private string datapath = string.Empty;
	/// <summary>
	/// One "x,y;" entry per recorded touch; the trailing semicolon is trimmed before sending.
	/// </summary>
	private string moves = string.Empty;
	/// <summary>
	/// lastTouchTime and touchCounter detect rapid tapping in CheckTouch.
	/// </summary>
	private float lastTouchTime;
	private int touchCounter;

	private bool animationEnable;
	private float animationTime;

	private Vector3 particleStartPosition = Vector3.zero;
	/// <summary>
	/// Static flag; while true OnPress ignores presses. ErrorTouch sets it, and OnEndError clears
	/// it when the lock fade ends.
	/// </summary>
	public static bool isError = false;
	#endregion

	/// <summary>
	/// Id of the target currently shown by help, or -1. While set, help clicks are ignored; Find
	/// resets it when that target is found.
	/// </summary>
	private int helpID = -1;
	private void Awake()
	{
		isError = false;
		// Fades lockSprite from 1 to 0 over one second through SetAlpha.
		var tween = TweenValue.Begin(lockSprite.gameObject, 1, 0);
		tween.from = 1;
		tween.method = UITweener.Method.EaseIn;
		tween.target = this.transform;
		tween.customFunction = "SetAlpha";
		// Stored so each help animation starts from the same local point.
		particleStartPosition = particleHepl.transform.localPosition;
	}

	public void Init()
	{
		// Asset name, e.g. locationId 5 and pack "a" give "ho_05_a"; the same prefix names each
		// object texture in CreateHO.
		datapath = "ho_" + World.CurrentQuest.locationId.ToString().PadLeft(2, '0') + "_" + questMiniGame.pack;
		ResourceHandler.Load(datapath, new WrapAssignDelegate(new AssignDelegate(OnHODataLoaded), null));		
	}

	internal void RestoreGame()
	{
		RestoreGameState();
	}

	protected override void RestartGame()
	{
	}

	private void ReInitGame()
	{
		datapath = "ho_" + World.CurrentQuest.locationId.ToString().PadLeft(2, '0') + "_" + questMiniGame.pack;
		ResourceHandler.Load(datapath, new WrapAssignDelegate(new AssignDelegate(OnHODataReLoaded), null));
	}

	/// <summary>
	/// Rebuilds objects after a restore. findedHO holds only ids saved as unfound, so targets found
	/// before saving are not recreated.
	/// </summary>
	private void OnHODataReLoaded(UnityEngine.Object sender, WrapAssignDelegate wd)
	{
		if (sender == null) return;
		TextAsset ta = (TextAsset)sender;
		string data = ta.text;

		var hos = GetHos(data);

		foreach (var item in findedHO)
		{
			if (hos.ContainsKey(item.Key))
			{
				CreateHO(item.Key, hos[item.Key], true);
			}
		}

		otherHO.ForEach((id) =>
		{
			CreateHO(id, hos[id], false);
		});

		RefreshLabelWords();
		// The keys were deleted by ClearState during the restore, so progress is written again
		// here.
		SaveGameState();

	}

	private void OnHODataLoaded(UnityEngine.Object sender, WrapAssignDelegate wd)
	{
		// The timer starts before the null check, so it runs even when the asset failed to load.
		if (questMiniGame.gameWithTimer)
		{
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerServiceInstance.SetTimer(ETimer.minigame_timer, timer, timer, null);
			timerEnable = true;
		}

		if (sender == null) return;

		TextAsset ta = (TextAsset)sender;
		string data = ta.text;

		if (World.UseDebugLog)
			UnityEngine.Debug.LogWarning("DATA = " + data);

		var hos = GetHos(data);
		// Every id starts in otherHO; grid ids are moved out below.
		foreach (var item in hos)
		{
			otherHO.Add(item.Key);
		}

		// The grid is comma-separated. Entries that don't parse or aren't in the asset are
		// skipped, and a repeated id would reach findedHO.Add twice, which throws.
		string[] ids = questMiniGame.grid.Split(',');
		foreach (var id in ids)
		{
			int intId = 0;
			if (int.TryParse(id, out intId))
			{
				if (hos.ContainsKey(intId))
				{
					otherHO.Remove(intId);
					CreateHO(intId, hos[intId], true);
					findedHO.Add(intId, false);
				}
			}
		}

		otherHO.ForEach((id) =>
		{
			CreateHO(id, hos[id], false);
		});
		RefreshLabelWords();
		SaveGameState();
	}

	/// <summary>
	/// Each non-empty line is "id;x;y;width;height" in integers, e.g. "12;100;50;30;40" gives id 12
	/// with Rect(100, 50, 30, 40). Malformed numbers make int.Parse throw, and a repeated id makes
	/// Add throw.
	/// </summary>
	private Dictionary<int, Rect> GetHos(string data)
	{
		string[] lines = data.Split('\n');
		Dictionary<int, Rect> hos = new Dictionary<int, Rect>();

		for (int i = 0; i < lines.Length; i++)
		{
			if (string.IsNullOrEmpty(lines[i])) continue;

			string[] v = lines[i].Split(';');
			int locId = int.Parse(v[0]);
			int x = int.Parse(v[1]);
			int y = int.Parse(v[2]);
			int width = int.Parse(v[3]);
			int heght = int.Parse(v[4]);

			hos.Add(locId, new Rect(x, y, width, heght));
		}
		return hos;
	}

	void Start()
	{
		
		// The tutorial pane is shown only while the MINIGAME_HO progression flag is still clear.
		bool isTutorial = World.Progression.IsFlagClear("MINIGAME_HO");
		m_Tutor.gameObject.SetActiveRecursively(isTutorial);
		m_Tutor.Init(2074, TutorialFlag.MINIGAME_HO, false, new EventHandler(OnClickTutorHO), false, Vector3.zero, Vector3.zero);
	}

	private void OnClickTutorHO(object sender, EventArgs e)
	{
		m_Tutor.gameObject.SetActiveRecursively(false);
		
	}

	/// <summary>
	/// Only ids in findedHO are marked. Every call still saves and checks for a win, and the label
	/// shows the just-found name in green.
	/// </summary>
	internal void Find(int id)
	{
		if (findedHO.ContainsKey(id))
		{
			findedHO[id] = true;
			if (helpID == id) helpID = -1;
			if (World.UseDebugLog)
				UnityEngine.Debug.LogWarning("#######   findedHO = " + id);
			RefreshLabelWordsRed(id);
		}
		SaveGameState();
		CheckWin();
	}

	/// <summary>
	/// An empty findedHO counts as a win at once.
	/// </summary>
	private void CheckWin()
	{
		bool win = true;
		foreach (var item in findedHO)
		{
			if (!item.Value)
			{
				win = false;
				break;
			}
		}

		if (win)
		{
			RefreshLabelWords();
			// Clearing canplay and game makes OnPress ignore further presses.
			canplay = false;
			game = false;
			SendGameResult();
		}
	}

	void SendGameResult()
	{
		// SendGameResult waits for the server's bool and shows it. SendGameResultOnly sends the
		// same packet without a callback.
		moves = moves.TrimEnd(';');
		Packet packet = new MiniGamePacket(moves);
		ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnGetGameResult));
	}

	void SendGameResultOnly()
	{
		moves = moves.TrimEnd(';');
		Packet packet = new MiniGamePacket(moves);
		ServerHandler.QueuePacket(packet);
	}

	void OnGetGameResult(object sender, EventArgs e)
	{
		// this == null catches a destroyed Unity object when the reply arrives late.
		if (this == null || sender == null) return;
		ShowResult((bool)sender);
	}

	protected override void OnGameFinish()
	{
		base.OnGameFinish();
		// Shows a failed result at once and sends the moves without waiting for a reply.
		ShowResult(false);
		SendGameResultOnly();
	}
	
	/// <summary>
	/// A press on this object rather than on a target costs a second of timer and is recorded.
	/// Vector3.zero tells CheckTouch to use the current touch position.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		if (!canplay || !game || isError)
			return;
		if (isPressed)
		{
			LitleError();
			CheckTouch(Vector3.zero);
			World.PlayFx("ui_prokruchivanie_spiska");
		}
	}

    void LitleError()
    {
        float currTimer = World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.minigame_timer);
        // Subtracts only when more than one second remains, so a miss never ends the timer. For
        // example, 10 becomes 9, while 0.8 is left alone.
        if (currTimer > 1)
        {
            currTimer -= 1;
            World.Instance.TimerServiceInstance.SetTimer(ETimer.minigame_timer, currTimer, timer, null);
        }
    }

	/// <summary>
	/// Locks input for three seconds while lockSprite fades from 1 to 0, then OnEndError releases
	/// it.
	/// </summary>
	void ErrorTouch()
	{
		isError = true;
		lockSprite.alpha = 1;
		var tween = TweenValue.Begin(lockSprite.gameObject, 3, 0);
		tween.from = 1;
		tween.method = UITweener.Method.EaseIn;
		tween.target = this.transform;
		tween.customFunction = "SetAlpha";
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "OnEndError";
		World.PlayFx("ui_negative");
	}

	void SetAlpha(float val)
	{
		lockSprite.alpha = val;
	}

	void OnEndError()
	{
		isError = false;
	}

    internal void CheckTouch(Vector3 v1)
    {
        float time = Time.time;		
        // Touches under a second apart raise the counter, and a slower touch resets it. Taps at 0,
        // 0.5, 0.9, 1.3, 1.8 and 2.2 s give counts 0 to 5, so the sixth tap triggers the lock.
        if (Time.time - lastTouchTime < 1)
        {
            touchCounter++;
        }
        else
        {
            touchCounter = 0;
        }

        if (touchCounter >= 5)
        {
            ErrorTouch();
        }

        lastTouchTime = time;
        Vector2 v = World.GetTouchPosition();
        // A non-zero argument overrides the touch position, so the exact origin can't be passed
        // in.
        if (v1 != Vector3.zero)
            v = v1;


        moves += v.x + "," + v.y + ";";

        if (World.UseDebugLog)
            UnityEngine.Debug.LogWarning("MOVES = " + moves);
        SaveGameState();
    }

    /// <summary>
    /// Lists unfound names, with the name for id added in green NGUI colour markup. Semicolons
    /// serve as separators and become three spaces.
    /// </summary>
    internal void RefreshLabelWordsRed(int id)
    {
        string txt = string.Empty;
        foreach (var item in findedHO)
        {
            if (!item.Value)
                txt += Locale.GetText(item.Key) + ";";
            if (item.Key == id)
                txt += "[00ff00]" + Locale.GetText(item.Key) + "[-];";
        }
        txt = txt.TrimEnd(';').Replace(";", "   ");
        labelWords.text = txt;
    }

    internal void RefreshLabelWords()
    {
        string txt = string.Empty;
        foreach (var item in findedHO)
        {
            if (!item.Value)
                txt += Locale.GetText(item.Key) + ";";
        }
        txt = txt.TrimEnd(';').Replace(";", "   ");
        labelWords.text = txt;
    }

	/// <summary>
	/// Converts the asset's top-left pixel coordinates to local space by shifting x by -400 and
	/// flipping y around 240. For example, x 100 and y 50 land at (-300, 190). The widget's scale
	/// carries the pixel size.
	/// </summary>
	private void CreateHO(int localeID, Rect rect, bool withCollider)
	{
		GameObject go = new GameObject("ho_" + localeID);
		go.transform.parent = this.transform;
		go.transform.localScale = Vector3.one;
		UITexture sprite = go.AddComponent<UITexture>();
        sprite.alpha = 0.9f;
		sprite.pivot = UIWidget.Pivot.TopLeft;
		sprite.TextureName = datapath + "_" + localeID;
		sprite.transform.localScale = new Vector3(rect.width, rect.height, 1);
		go.transform.localPosition = new Vector3(rect.x - 400, 240 - rect.y, 0);
		GUIHiddenObjectsElementHandler hoEl = go.AddComponent<GUIHiddenObjectsElementHandler>();
		hoEl.hiddenTexture = sprite;
		hoEl.objectsHandler = this;
        hoEl.objectIndex = localeID;
		// Only targets get colliders, so only they can receive input; the collider size comes from
		// questMiniGame.scale.
		if (withCollider)
        {
			BoxCollider collider = NGUITools.AddWidgetCollider(go);
			collider.isTrigger = false;
			collider.size = new Vector3(questMiniGame.scale, questMiniGame.scale, 1);
		}
	}
	//=============================================================
	private void OnButtonHelpClick()
	{
        if (helpID != -1)
            return;

        // A help request needs GetExperience() of at least 1. The button stays disabled until the
        // purchase reply re-enables it, and on failure it stays disabled.
        if (World.GetCharacter().GetExperience() >= 1)
        {
            Packet packet = new PayForHelpPacket();
            ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnSendBuyHOHelp));

            buttonHelp.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            World.PlayFx("ui_negative");
            buttonHelp.GetComponent<UIButton>().isEnabled = false;
            return;
        }

		// Picks a random unfound target; Random.Range with int bounds excludes the upper one.
		List<int> freeSecondObject = new List<int>();
		foreach (var item in findedHO)
		{
			if (!item.Value) freeSecondObject.Add(item.Key);
		}
		int num = UnityEngine.Random.Range(0, freeSecondObject.Count);
		int secondID = freeSecondObject.Count == 1 ? freeSecondObject[0] : freeSecondObject[num];

        // Recording the choice in helpID blocks further help until Find clears it.
        if (helpID != -1)
            secondID = helpID;
        else helpID = secondID;
		


		// Looks the object up by the "ho_" + id name that CreateHO gives it.
		GameObject secondHO = GameObject.Find("ho_" + secondID);
		if (World.UseDebugLog)
			UnityEngine.Debug.LogWarning("id = " + secondID + "  helpID = " + helpID);
		if (secondHO == null) return;

		particleHepl.transform.localPosition = particleStartPosition;


        Vector3 localOrigin = secondHO.transform.localPosition;
		Vector3 localScale = secondHO.transform.localScale;
		// The pivot is top-left, so the centre is half the width right and half the height down.
		// For example, origin (-300, 190) with scale (30, 40) gives (-285, 170).
		Vector3 centralPoint = new Vector3(localOrigin.x + localScale.x * 0.5f, localOrigin.y - localScale.y * 0.5f, localOrigin.z);
        
		// Circle radius is the larger dimension clamped to 40..60: 30 becomes 40 and 100 becomes
		// 60.
		float radius = localScale.x > localScale.y ? localScale.x : localScale.y;
		radius = Mathf.Clamp(radius, 40, 60);
		curveX = new AnimationCurve();
		curveY = new AnimationCurve();
		float time = 0f;
		curveX.AddKey(new Keyframe(time, particleStartPosition.x));
		curveY.AddKey(new Keyframe(time, particleStartPosition.y));
		//1. spline
		float t2 = GetTimeBySpeed(particleStartPosition, centralPoint);

		var pStart = (Vector2)particleStartPosition;
		var pEnd = (Vector2)centralPoint;
		var vectorDir = (pEnd - pStart);
		float length = vectorDir.magnitude;
		
		Vector3 normDir = vectorDir.normalized;

		// For targets left of centre the rotations are mirrored, so the path bows the other way.
		int direct = 1;
		if (centralPoint.x < 0) direct = -1;
		Quaternion rot60 = Quaternion.AngleAxis(60 * direct, Vector3.forward);
		Quaternion rot30 = Quaternion.AngleAxis(30 * direct, Vector3.forward);
		
		
		// Control points sit at one third and two thirds of the straight distance, rotated 60 and
		// 30 degrees off it, so the path curves toward the target.
		Vector3 subPoint_1 = ((rot60) * normDir).normalized * 0.33f * length;
		Vector3 subPoint_2 = ((rot30) * normDir).normalized * 0.66f * length;
		subPoint_1 += (Vector3)pStart;
		subPoint_2 += (Vector3)pStart;
		

		time += (t2 * 0.33f);
		curveX.AddKey(new Keyframe(time, subPoint_1.x));
		curveY.AddKey(new Keyframe(time, subPoint_1.y));
		time += (t2 * 0.33f);
		curveX.AddKey(new Keyframe(time, subPoint_2.x));
		curveY.AddKey(new Keyframe(time, subPoint_2.y));
		// This third step advances time without adding a key, leaving a gap before the first
		// circle key.
		time += (t2 * 0.33f);

		

        // Starting angle in degrees for the circle; Vector2.Angle returns an unsigned 0..180.
        int overCount = 270 - (int)Vector2.Angle(Vector2.right, (subPoint_2 - centralPoint).normalized);
		if (direct < 0)
			overCount -= 180;
        // Adds 31 keys 45 degrees apart, nearly four turns around the centre. Each step lasts
        // radius·√2·0.00125 s, about 0.0707 s for radius 40 and about 2.19 s in all.
        for (int i = 0; i <= 30; i++)
        {
			int count = overCount - i * (45 * direct);
			time += GetTimeBySpeed(new Vector2(0, radius), new Vector2(radius, 0));
			AddCirclePart(ref curveX, ref curveY, Mathf.Cos(count * Mathf.Deg2Rad), Mathf.Sin(count * Mathf.Deg2Rad), time, centralPoint, radius);
        }
		

		for (int i = 0; i < curveX.keys.Length; i++)
		{
			curveX.SmoothTangents(i, 0);
		}

		for (int i = 0; i < curveY.keys.Length; i++)
		{
			curveY.SmoothTangents(i, 0);
		}


		// Update then drives the particle through UpdateSpline.
		animationTime = 0;
		animationEnable = true;
        particleHepl.Play();
        
    }

    private void OnSendBuyHOHelp(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // Re-enables the button whatever the server's reply contains.
        buttonHelp.GetComponent<UIButton>().isEnabled = true;
    }

    void AddCirclePart(ref AnimationCurve curveX, ref AnimationCurve curveY, float dx, float dy, float t, Vector3 center, float radius)
	{
		curveX.AddKey(new Keyframe(t, center.x + radius * dx));
		curveY.AddKey(new Keyframe(t, center.y + radius * dy));
	}

	float GetTimeBySpeed(Vector2 prevPos, Vector2 curPos)
	{
		// Time is proportional to distance: 0.00125 s per unit, or 800 units per second, so 400
		// units take 0.5 s.
		float k = 0.00125f;
		return (curPos - prevPos).magnitude * k;
	}

	/// <summary>
	/// For each run of three consecutive keys, adds a key at the mid-time of the second and third,
	/// offset along the sum of the vectors from the first point; the first run also adds one
	/// between the first two keys. New keys are gathered before insertion so the indices stay
	/// stable while looping, and equal mid-times would make Add throw.
	/// </summary>
	void OptimizeCurves(ref AnimationCurve cx, ref AnimationCurve cy)
	{
		Dictionary<float, Vector2> pairs = new Dictionary<float, Vector2>();
		for (int i = 0; i < cx.keys.Length; i++)
		{
			int i1 = i;
			int i2 = i + 1;
			int i3 = i + 2;
			if (i3 >= cx.keys.Length)
				break;

			Vector2 p1 = new Vector2(cx[i1].value, cy[i1].value);
			Vector2 v1 = new Vector2(cx[i2].value, cy[i2].value) - p1;
			Vector2 v2 = new Vector2(cx[i3].value, cy[i3].value) - p1;
			Vector2 c1 = v1 + v2;
			float t1 = 0;
			
			c1 = c1 * (Mathf.Abs(v1.magnitude - v2.magnitude) * 0.6f + c1.magnitude * 0.5f) / c1.magnitude;
			t1 = (cx[i2].time + cx[i3].time) * 0.5f;
			pairs.Add(t1, c1 + p1);
			if (i == 0)
			{
				p1 = new Vector2(cx[i3].value, cy[i3].value);
				v1 = new Vector2(cx[i2].value, cy[i2].value) - p1;
				v2 = new Vector2(cx[i1].value, cy[i1].value) - p1;
				c1 = v1 + v2;
				c1 = c1 * (Mathf.Abs(v1.magnitude - v2.magnitude) * 0.5f + c1.magnitude * 0.5f) / c1.magnitude;
				t1 = (cx[i1].time + cx[i2].time) * 0.5f;
				pairs.Add(t1, c1 + p1);
			}

		}
		foreach (var item in pairs)
		{
			cx.AddKey(new Keyframe(item.Key, item.Value.x));
			cy.AddKey(new Keyframe(item.Key, item.Value.y));
		}
	}


    protected override void Update()
    {
        if (animationEnable)
        {			
			UpdateSpline();			
            
        }
        base.Update();
    }

	private void UpdateSpline()
	{
		float x = curveX.Evaluate(animationTime);
		float y = curveY.Evaluate(animationTime);

		particleHepl.transform.localPosition =
			new Vector3(x,
						 y,
						 particleHepl.transform.localPosition.z);

		animationTime += Time.deltaTime;
		// The animation stops after a fixed 4 seconds, whatever time the last key has.
		if (animationTime > 4)
		{
			animationEnable = false;
			particleHepl.Stop();
		}
	}

    /// <summary>
    /// Saves only unfound target ids, so after a restore each saved target is unfound and already
    /// found ones are not rebuilt.
    /// </summary>
    protected override void SaveGameState()
    {
        string nf = string.Empty;
        foreach (var item in findedHO)
        {
            if (!item.Value)
            {
                nf += item.Key + ";";
            }
        }
        nf = nf.TrimEnd(';');

        string other = string.Empty;
        otherHO.ForEach((id) =>
        {
            other += id + ";";
        });
        other = other.TrimEnd(';');

        PlayerPrefs.SetString("ho_state", nf);
		PlayerPrefs.SetString("ho_other", other);
        PlayerPrefs.SetString("ho_moves", moves);
        PlayerPrefs.Save();
    }

    protected override void RestoreGameState()
    {
        string nf = PlayerPrefs.GetString("ho_state", string.Empty);
        // A timed game whose timer has run out is closed and its state cleared instead of being
        // restored.
        if (questMiniGame.gameWithTimer && World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.minigame_timer) == 0)
        {
            questHandler.SetActiveWnd(true);
            ClearState();
            CloseGame();
            return;
        }

        string[] ids = nf.Split(';');
        findedHO = new Dictionary<int, bool>();
        foreach (var id in ids)
        {
            int intId = 0;
            // TryParse skips the empty entry produced by splitting an empty string.
            if (int.TryParse(id, out intId))
            {
                findedHO.Add(intId, false);
            }
        }

		string other = PlayerPrefs.GetString("ho_other", string.Empty);
		string[] ids1 = other.Split(';');
		otherHO = new List<int>();
		foreach (var id in ids1)
		{
			int intId = 0;
			if (int.TryParse(id, out intId))
			{
				otherHO.Add(intId);
			}
		}

        moves = PlayerPrefs.GetString("ho_moves", string.Empty);
        // ClearState is called before ReInitGame; the reload handler saves the state again once
        // the asset arrives.
        ClearState();
        ReInitGame();
    }

    protected override void ClearState()
    {
        PlayerPrefs.DeleteKey("ho_state");
		PlayerPrefs.DeleteKey("ho_other");
		PlayerPrefs.DeleteKey("ho_moves");
        PlayerPrefs.Save();
    }

	/// <summary>
	/// Frees the texture and the material of each child element created by CreateHO.
	/// </summary>
	private void OnDestroy()
	{
		GUIHiddenObjectsElementHandler[] childs = transform.GetComponentsInChildren<GUIHiddenObjectsElementHandler>();
		for (int i = 0; i < childs.Length; i++)
		{
			Resources.UnloadAsset(childs[i].hiddenTexture.material.mainTexture);
			Destroy(childs[i].hiddenTexture.material);
		}
	}
}
