/*
 * Runs the screen shown before a quest mini-game. Once the background texture has loaded, it
 * either shows a tutorial or fills the reward slots, spins the compass and flickers a highlight
 * over the rewards. Tween callbacks chain by name: HilightRewards drives SetRewardHiLight from 0
 * to 18 and then calls OnGameSelected, whose one-second tween ends in OnGameSelectedFinish. That
 * method either reports that no game was chosen or opens the start dialog, or starts the game
 * directly; _OnGameResult turns the dialog's bool into a start or a cancel. FitPuzzleRect is a
 * static layout helper for the puzzle game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIQuestGameSelectorHandler : MonoBehaviour {
	internal QuestHandler questHandler;
	internal QuestInfo questInfo;
	public GUIQuestGameCompas compas;

	public UITexture bgTexture;
	public int selectedQuestIndex = 0;

	//Rewards block
	public Transform[] rewards;
	int maxId = 4;
	int hilightId = -1;
	int oldTime = -1;


	internal EventHandler completionHandler;
	[SerializeField]
	private TutorPaneMinigame m_Tutor;

	/// <summary>
	/// True from Awake until OnDestroy.
	/// </summary>
	internal static bool isActiveInstance;
	// Use this for initialization

	void Awake()
	{
		isActiveInstance = true;
		// The handler unsubscribes itself, so StartInit runs once per instance.
		bgTexture.m_EventTextureLoad += OnTextureLoaded;
		m_Tutor.gameObject.SetActiveRecursively(false);
	}

	void OnDestroy(){
		World.GetHudHandler().SetHelpButtonVisible(true);
		isActiveInstance = false;
	}

	void OnTextureLoaded(object sender, EventArgs e)
	{
		bgTexture.m_EventTextureLoad -= this.OnTextureLoaded;
		this.StartInit();
	}

	private void StartInit()
	{
		if (this.questInfo == null || this.questInfo.miniGameList == null)
		{
			// Without a mini-game list there is nothing to show, so the screen closes at once.
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			World.GetHudHandler().SetHudState(HudMode.back);
			World.GetHudHandler().SetHelpButtonVisible(false);

			UISlider[] sliders = gameObject.GetComponentsInChildren<UISlider>();
			for(int i=0;i<sliders.Length;i++){
				sliders[i].NumberOfSteps = 12;
			}
			bool isShow = World.Progression.IsFlagClear("MINIGAME");
			m_Tutor.gameObject.SetActiveRecursively(isShow);
			{
				m_Tutor.Init(0x818, TutorialFlag.MINIGAME, false, OnClickTutorMinigame, false, Vector3.zero, Vector3.zero);
			}
			// When the tutorial is shown, rewards and compass wait for OnClickTutorMinigame.
			if (!isShow){
				InitRewards();
				compas.Init(questInfo.miniGameList,2.4f);
				HilightRewards();
			}
		}
	}

	private void OnClickTutorMinigame(object sender, EventArgs e)
	{
		{
			m_Tutor.gameObject.SetActiveRecursively(false);
			InitRewards();
			compas.Init(questInfo.miniGameList,2.4f);
			HilightRewards();
		}
	}

	void InitRewards()
	{
		int rewIndex = 0;
		// Fills up to rewards.Length slots in the order rewrdList enumerates; maxId becomes the
		// slot holding selectedReward, matched by reference, and stays 4 if none matches.
		foreach(KeyValuePair<string, QuestMiniGame.QuestMiniGameReward> reward in questInfo.miniGameList.rewrdList){
			if(rewards.Length<=rewIndex) break;
			Transform rew = rewards[rewIndex];
			rew.FindChild("Icon").GetComponent<UISprite>().spriteName = reward.Value.rewardIcon;
			rew.FindChild("Icon").GetComponent<UISprite>().MakePixelPerfect();
			rew.FindChild("Label").GetComponent<UILabel>().text = reward.Value.GetRevardStringValue();
			if((object)reward.Value == (object)questInfo.miniGameList.selectedReward) maxId = rewIndex;
			rewIndex++;
		}
	}
	void HilightRewards()
	{		
		// Counts 0 to 18 over two seconds and calls SetRewardHiLight with each value; one value
		// can arrive several times, which SetRewardHiLight ignores through oldTime.
		TweenValueInt to = TweenValueInt.Begin(gameObject, 2.0f, 0, 18);
		to.from = 0;
		to.target = transform;
		to.method = UITweener.Method.EaseOut;
		to.functionName = "SetRewardHiLight";
		
		to.eventReceiver = gameObject;
		to.callWhenFinished = "OnGameSelected";
	}
	
	void OnGameSelected()
	{
		TweenValueInt to = TweenValueInt.Begin(gameObject, 1.0f, 0, 18);
		to.from = 0;
		// No target or function is set, so this tween is used only for its finish callback, one
		// second later.
		to.target = null;
		to.eventReceiver = gameObject;
		to.callWhenFinished = "OnGameSelectedFinish";
	}

	void OnClickTutorNoMinigame(object sender, EventArgs e)
	{
		World.SendHudState(HudMode.back_chat);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	void OnGameSelectedFinish()
	{
		if (questInfo.miniGameList.currentGame.gameType == EQuestGame.none)
		{
			bool isShow = World.Progression.IsFlagClear("MINIGAME_NONE");
			m_Tutor.gameObject.SetActiveRecursively(isShow);

			m_Tutor.Init(0x81e, TutorialFlag.MINIGAME_NONE, false, OnClickTutorNoMinigame, false, Vector3.zero, Vector3.zero);
			if(!isShow)
			{
				WrapWndParams wndParams = new WrapWndParams(2051);
				wndParams.Message = Locale.GetText(1656);
				// The caption text id depends on whether the bag has no free slots.
				wndParams.Caption = Locale.GetText(World.GetCharacter().GetInventory().CountFreeSlots(HeroBagFiltr.bag) == 0 ? 2092 : 2051);
				ArrayList buttons = new ArrayList();
				buttons.Add(EButton.Ok);
				wndParams.Buttons = buttons;
				wndParams.ResultHandler = new ButtonResultHandler(OnDlgBackground);
				wndParams.sound = EDialogSound.ui_pop_up;
				Dlg.ShowDialogWindowNGUI(wndParams);
			}
		}
		else
		{
			bool isShow_1 = World.Progression.IsFlagClear( TutorialFlag.MINIGAME_ST2.ToString());
			bool isShow_2 = World.Progression.IsFlagClear( TutorialFlag.MINIGAME_HO.ToString());
			bool isShow_3 = World.Progression.IsFlagClear( TutorialFlag.MINIGAME_PZ.ToString());
			bool isShow_4 = World.Progression.IsFlagClear( TutorialFlag.MINIGAME_15.ToString());
			m_Tutor.gameObject.SetActiveRecursively(isShow_1);
			m_Tutor.Init(0x819, TutorialFlag.MINIGAME_ST2, false, OnClickTutorStartMiniGame, false, Vector3.zero, Vector3.zero);
			// The else below pairs with the inner if: with the MINIGAME_ST2 tutorial shown nothing
			// happens here, because OnClickTutorStartMiniGame takes over; otherwise the dialog
			// opens only if the HO, PZ and 15 flags are all set, and if any is clear the game
			// starts directly.
			if(!isShow_1)
			if(!isShow_2 && !isShow_3 && !isShow_4)
			{
				GUIQuestStartMinigameDialogHandler component = World.CreateDialog("GUIInterface/MiniGames/GUIQuestStartMinigameDialog",ScreenOptions.QuestStartMinigameDialog(), true).GetComponent<GUIQuestStartMinigameDialogHandler>();
				World.GetCurrentScreenBase().AddDialog(component.gameObject);
				component.Init(questInfo.miniGameList, new EventHandler(_OnGameResult));
			}
			else
			{
				questHandler.StartMiniGame();
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	void OnClickTutorStartMiniGame(object sender, EventArgs e)
	{
		UnityEngine.Object.Destroy(base.gameObject);
		questHandler.StartMiniGame();
	}

	bool OnDlgBackground(object sender, EButton btn)
	{
		World.SendHudState(HudMode.back_chat);
		UnityEngine.Object.Destroy(base.gameObject);
		return true;
	}

	void _OnGameResult(object sender, EventArgs e)
	{
		if(sender==null) 
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		if(sender is bool)
		{
			// The dialog passes true for start, so false is stored as a dismiss and cancels the
			// mini-game.
			QuestHandler.isDismiss = !(bool)sender;	// question about dismiss
			if(QuestHandler.isDismiss)
			{
				World.SendHudState(HudMode.back_chat);
				questHandler.SendMessage("CancelMiniGame");
			}
			else 
			{
				questHandler.StartMiniGame();
				if(questInfo.miniGameList.miniGameType == EQuestGame.jigsaw_swap || questInfo.miniGameList.miniGameType == EQuestGame.jigsaw_shuffle) World.PlayFx("mg_puzzle_break");
			}
		}
		UnityEngine.Object.Destroy(gameObject);
	
	}

	/// <summary>
	/// Each new tween value moves the highlight to a random slot from 0 to 7 other than the current
	/// one; at 17 the selected reward's slot is avoided as well, and at 18 the highlight is forced
	/// onto it, so the flicker always ends on maxId.
	/// </summary>
	void SetRewardHiLight(int value){
		if(oldTime==value) return;
		if(hilightId>=0) HilightReward(hilightId, false);
		int sIndex = 0;
		sIndex = UnityEngine.Random.Range(0,8);
		
		while(sIndex==hilightId)
		{
			sIndex = UnityEngine.Random.Range(0,8);
		}
		if(value==17) while(sIndex==maxId)
			{
				sIndex = UnityEngine.Random.Range(0,8);
			}
		if(value==18) sIndex = maxId;
		HilightReward(sIndex,true);
		hilightId = sIndex;
		oldTime = value;
	}


	void HilightReward(int id, bool hilight){
		Transform rew = rewards[id];
		string spriteName = rew.FindChild("Icon").GetComponent<UISprite>().spriteName;
		// The "_on" or "_of" suffix is stripped and the new one appended, so "icon_of" becomes
		// "icon_on".
		spriteName = spriteName.Replace("_on","").Replace("_of","");
		spriteName += hilight ? "_on" : "_of";
		rew.FindChild("Icon").GetComponent<UISprite>().spriteName = spriteName;
		rew.FindChild("SpriteSlot").GetComponent<UISprite>().spriteName = hilight ? "selector_slot_on" : "selector_slot_of";
		rew.FindChild("Label").GetComponent<UILabel>().color = hilight ? Color.black : (Color)new Color32(125, 105, 59, 255);
	}

	/// <summary>
	/// Fits a grid of square cells into a 700x380 box centred on x 400 with its top at 40. For 5x4:
	/// width 380 / 4 * 5 = 475 and height 475 / 5 * 4 = 380. For 3x4: height 700 / 3 * 4 is capped
	/// at 380, giving width 285. A square grid gives 380x380.
	/// </summary>
	internal static Rect FitPuzzleRect(Vector2 size){
		float w = 700;
		float h = 380;
		float tmpW = w;
		float tmpH = h;

		if(size.x==size.y){
			tmpW = tmpH;
		}
		else if(size.x>size.y){
			tmpW = h / size.y * size.x;
			tmpW = Mathf.Min(tmpW,w);
			tmpH = tmpW / size.x * size.y;
			tmpH = Mathf.Min(tmpH,h);
		}
		else {
			tmpH = w / size.x * size.y;
			tmpH = Mathf.Min(tmpH,h);
			tmpW = tmpH / size.y * size.x;
			tmpW = Mathf.Min(tmpW,w);
		}
		Rect r = new Rect(400-tmpW/2,40,tmpW,tmpH);
		return r;
	}
}
