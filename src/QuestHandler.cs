using System;
using UnityEngine;

/// <summary>
/// Runs the quest screen (GUIInterface/GUIQuest): the quest's location picture, its timer, skipping
/// and cancelling it, and its mini-game, which the game selector starts and which hands the window
/// back when it closes. A game left unfinished is restored when the screen opens again.
/// </summary>
public class QuestHandler : MonoBehaviour
{
	/// <summary>
	/// The quest screen is open.
	/// </summary>
	internal static bool isActive;

	/// <summary>
	/// Set when a quest starts: its mini-game may be played once.
	/// </summary>
	internal static bool canPlayMiniGame;

	/// <summary>
	/// The player turned the mini-game down.
	/// </summary>
	internal static bool isDismiss;

	public UITexture bgTexture;
	public Transform questWnd;
	public UILabel labelName;
	public UILabel labelMessage;
	public UILabel labelTimer;
	public UILabel labelSkipPrice;

	/// <summary>
	/// The game selector shown in front of this screen; it goes with the screen.
	/// </summary>
	internal Transform questItemsGUIGroup;

	private GUIQusetGameBase miniGame;

	private void Awake()
	{
		isActive = true;
	}

	private void Start()
	{
		QuestInfo quest = World.CurrentQuest;
		labelName.text = quest.Name;
		labelMessage.text = quest.Message;
		bgTexture.TextureName = "quest_location" + quest.m_id;
		SkipQuestTimerPrice price = (SkipQuestTimerPrice)PriceRegistry.GetPrice(ConfigKey.skip_quest_timer);
		if (price != null)
		{
			labelSkipPrice.text = price.cost_[1].ToString();
		}
		if (!canPlayMiniGame && quest.miniGameList != null && GUIQusetGameBase.HasSavedState())
		{
			RestoreMiniGame();
		}
	}

	private void Update()
	{
		labelTimer.text = World.Instance.TimerServiceInstance.GetRemainingTimeText(ETimer.quest_timer);
	}

	private void OnDestroy()
	{
		isActive = false;
		if (questItemsGUIGroup != null)
		{
			Destroy(questItemsGUIGroup.gameObject);
		}
		if (miniGame != null)
		{
			Destroy(miniGame.gameObject);
		}
	}

	/// <summary>
	/// Shows the quest window, or hides it while a mini-game runs.
	/// </summary>
	internal void SetActiveWnd(bool active)
	{
		questWnd.gameObject.SetActiveRecursively(active);
	}

	internal void StartMiniGame()
	{
		if (!canPlayMiniGame)
		{
			return;
		}
		canPlayMiniGame = false;
		miniGame = CreateMiniGame();
		if (miniGame is GUIPuzzleHandler)
		{
			((GUIPuzzleHandler)miniGame).Init();
		}
		else if (miniGame is GUIPuzzle15Handler)
		{
			((GUIPuzzle15Handler)miniGame).Init();
		}
		else if (miniGame is GUIHiddenObjectsHandler)
		{
			((GUIHiddenObjectsHandler)miniGame).Init();
		}
	}

	private void RestoreMiniGame()
	{
		miniGame = CreateMiniGame();
		if (miniGame is GUIPuzzleHandler)
		{
			((GUIPuzzleHandler)miniGame).RestoreGame();
		}
		else if (miniGame is GUIPuzzle15Handler)
		{
			((GUIPuzzle15Handler)miniGame).RestoreGame();
		}
		else if (miniGame is GUIHiddenObjectsHandler)
		{
			((GUIHiddenObjectsHandler)miniGame).RestoreGame();
		}
	}

	/// <summary>
	/// Opens the view of the quest's game in front of the hidden quest window. The memory game
	/// shares its type with the hidden objects, so that type opens the hidden objects.
	/// </summary>
	private GUIQusetGameBase CreateMiniGame()
	{
		QuestMiniGame questMiniGame = World.CurrentQuest.miniGameList;
		string view;
		switch (questMiniGame.miniGameType)
		{
		case EQuestGame.jigsaw_swap:
			view = "GUIPuzzle";
			break;
		case EQuestGame.jigsaw_shuffle:
			view = "GUIPuzzle15";
			break;
		case EQuestGame.hidden_object:
			view = "GUIHiddenObjects";
			break;
		default:
			return null;
		}
		SetActiveWnd(false);
		GameObject go = World.CreateDialog("GUIInterface/MiniGames/" + view, ScreenOptions.GetDefault(), true);
		GUIQusetGameBase game = go.GetComponent<GUIQusetGameBase>();
		game.questHandler = this;
		game.questMiniGame = questMiniGame;
		return game;
	}

	/// <summary>
	/// Sent by the game selector when the player turns the game down: the quest goes on without it.
	/// </summary>
	private void CancelMiniGame()
	{
		canPlayMiniGame = false;
		GUIQusetGameBase.ClearMiniGameStates();
		SetActiveWnd(true);
	}

	/// <summary>
	/// Ends the quest timer at once; the blank request that ending it sends brings the quest result.
	/// </summary>
	private void OnSkipClick()
	{
		ServerHandler.QueuePacketWithCallback(new SkipQuestPacket(), new EventHandler(OnQuestSkipped));
	}

	private void OnQuestSkipped(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		GUIQusetGameBase.ClearMiniGameStates();
		World.Instance.TimerServiceInstance.SetTimer(ETimer.quest_timer, 0f, 0f, null);
	}

	private void OnCancelClick()
	{
		ServerHandler.QueuePacketWithCallback(new CancelQuestPacket(), new EventHandler(OnQuestCancelled));
	}

	private void OnQuestCancelled(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		GUIQusetGameBase.ClearMiniGameStates();
		World.Instance.TimerServiceInstance.RemoveTimer(ETimer.quest_timer);
		World.CurrentQuest = null;
		World.GoBackScreen();
	}
}
