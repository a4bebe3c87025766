using UnityEngine;

/// <summary>
/// Result window after a quest battle (or an arena battle with no boss): who won, the battle's
/// rewards, and the reward of the quest's mini-game when there was one. Closing it calls back.
/// </summary>
public class QuestDebriefingHandler : MonoBehaviour
{
	[SerializeField] private UILabel m_WinnerText;
	[SerializeField] private UILabel m_RewardText;
	[SerializeField] private UILabel m_MiniGameRewardText;

	private ButtonResultHandler m_CloseEv;

	internal void Init(BattleLog log, string revardStr, ButtonResultHandler closeEv)
	{
		m_CloseEv = closeEv;
		m_WinnerText.text = Locale.GetText((int)log.winner);
		FightResult res = log.fResult;
		string str = "[t:i_gold] " + ColorManager.GetColorNGUI(EColor.gold) + World.GetText(Mathf.Abs(res.gold)) + "[-] ";
		str += "[t:i_shroo] " + ColorManager.GetColorNGUI(EColor.shrooms) + World.GetText(Mathf.Abs(res.shrooms)) + "[-]";
		if (res.exp > 0 && log.winner != EWinner.opponent)
		{
			str += " [t:i_exper] " + ColorManager.GetColorNGUI(EColor.white) + World.GetText(res.exp) + "[-]";
		}
		m_RewardText.text = str;
		m_MiniGameRewardText.text = revardStr;
		m_MiniGameRewardText.gameObject.SetActiveRecursively(revardStr != string.Empty);
	}

	private void OnClickBtn()
	{
		Destroy(gameObject);
		m_CloseEv(null, EButton.Ok);
	}

	private void OnGlobalEscapeClick()
	{
		OnClickBtn();
	}
}
