using UnityEngine;

/// <summary>
/// Base of the quest mini-games (hidden objects, jigsaw, 15-puzzle, memory). QuestHandler creates a
/// game, hands it the quest and its mini-game, and gets its window back when the game closes. A
/// timed game runs on ETimer.minigame_timer and ends with OnGameFinish when that runs out.
/// </summary>
public abstract class GUIQusetGameBase : MonoBehaviour
{
	/// <summary>
	/// The PlayerPrefs keys the games keep their state under.
	/// </summary>
	private static readonly string[] stateKeys = new string[] { "puzzle_state", "puzzle_moves", "puzzle_15_state", "puzzle_15_moves", "ho_state", "ho_other", "ho_moves" };

	internal QuestHandler questHandler;
	internal QuestMiniGame questMiniGame;
	public GameObject revardIcon;

	internal bool canplay = true;
	internal bool game = true;
	protected float timer;
	protected bool timerEnable;

	public abstract EQuestGame questGame
	{
		get;
	}

	/// <summary>
	/// Deletes every game's saved state, so a new quest starts its mini-game afresh.
	/// </summary>
	internal static void ClearMiniGameStates()
	{
		for (int i = 0; i < stateKeys.Length; i++)
		{
			PlayerPrefs.DeleteKey(stateKeys[i]);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Whether a game has a saved state to restore.
	/// </summary>
	internal static bool HasSavedState()
	{
		for (int i = 0; i < stateKeys.Length; i++)
		{
			if (PlayerPrefs.HasKey(stateKeys[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The name of the reward the mini-game plays for.
	/// </summary>
	internal static string GetRewardString(QuestMiniGame game)
	{
		return Locale.GetText((int)game.selectedReward.type);
	}

	/// <summary>
	/// A game may not outlast the quest: its time is cut to what is left of the quest timer.
	/// </summary>
	protected float CheckTimer(float value)
	{
		float questLeft = World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.quest_timer);
		if (questLeft > 0f && questLeft < value)
		{
			return questLeft;
		}
		return value;
	}

	/// <summary>
	/// Reads a layout saved or sent as rows split by ';' and cells by ',' ("1,2;4,3") into an array
	/// indexed [column, row]; an empty text gives null.
	/// </summary>
	protected int[,] GetPuzzleArray(string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			return null;
		}
		string[] rows = data.Split(';');
		int[,] result = new int[rows[0].Split(',').Length, rows.Length];
		for (int y = 0; y < rows.Length; y++)
		{
			string[] cells = rows[y].Split(',');
			for (int x = 0; x < cells.Length; x++)
			{
				result[x, y] = int.Parse(cells[x]);
			}
		}
		return result;
	}

	protected virtual void RestartGame()
	{
		ClearState();
		canplay = true;
		game = true;
	}

	/// <summary>
	/// The time ran out: play stops and the saved state goes.
	/// </summary>
	protected virtual void OnGameFinish()
	{
		canplay = false;
		game = false;
		timerEnable = false;
		ClearState();
	}

	/// <summary>
	/// A game that keeps no state of its own only writes the prefs out.
	/// </summary>
	protected virtual void SaveGameState()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A game with no saved state starts over.
	/// </summary>
	protected virtual void RestoreGameState()
	{
		RestartGame();
	}

	protected virtual void ClearState()
	{
		World.Instance.TimerServiceInstance.RemoveTimer(ETimer.minigame_timer);
	}

	protected virtual void Update()
	{
		if (timerEnable && game && World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.minigame_timer) <= 0f)
		{
			timerEnable = false;
			OnGameFinish();
		}
	}

	/// <summary>
	/// The game is over: a win shows the reward, a loss only its sound; then the quest window comes
	/// back.
	/// </summary>
	protected void ShowResult(bool win)
	{
		canplay = false;
		game = false;
		timerEnable = false;
		World.Instance.TimerServiceInstance.RemoveTimer(ETimer.minigame_timer);
		ClearState();
		if (!win)
		{
			World.PlayFx("ui_negative");
			CloseGame();
			return;
		}
		WrapWndParams wndParams = new WrapWndParams();
		wndParams.Caption = questMiniGame.GetGameCaption();
		wndParams.Message = GetRewardString(questMiniGame) + " " + questMiniGame.selectedReward.GetRevardStringValue();
		wndParams.ResultHandler = new ButtonResultHandler(OnResultClosed);
		Dlg.ShowDialogWindowNGUI(wndParams);
	}

	private bool OnResultClosed(object sender, EButton btn)
	{
		CloseGame();
		return true;
	}

	protected void CloseGame()
	{
		if (questHandler != null)
		{
			questHandler.SetActiveWnd(true);
		}
		Destroy(gameObject);
	}
}
