/*
 * Shows a fight-result window for a dropped item. Init, which must run before Start, stores the
 * battle log, the item and the close callback. It also adds an icon to RewardGroup for each
 * not-won item and marks the hero as winner only when there are none. Start fills the labels, adds
 * won-item icons and currency or experience rewards to the same group, and shows either the winner
 * name or the not-won list. A click closes the window and reports Ok with a null context.
 */
using UnityEngine;

public class DialogZombiHandler : MonoBehaviour 
{
	[SerializeField] private UILabel m_ItemDesc; 		// Текст дроп вещи
	[SerializeField] private UILabel m_WinName; 		// Имя победителя
	[SerializeField] public UIButtonsGroup RewardGroup; 		// Группа наград
	[SerializeField] private UITexture m_ItemImg; 	// Картинка вещи которая выпала
	[SerializeField] private UITexture m_ItemImgBG; 	// Бг под картинкой выпавшей вещи
	[SerializeField] private UISprite rewardSprite; 	// Иконка награды
	[SerializeField] private UILabel rewardText; 		// Текст награды
	[SerializeField] private UILabel m_WonItemsDesc; 	// Описание невыигранных вещей
	[SerializeField] public Transform blankItem; 		// Шаблон иконки вещи

	private string m_ItemDescText = string.Empty;

	private string m_WinNameText = string.Empty;
	private string m_ItemImgText = string.Empty;
	private BattleLog m_Log;
	private bool isHeroWin = true;
	private ButtonResultHandler m_CloseEv;
	/// <summary>
	/// A counter prefixed to each clone's name so the names differ. The first clone is named "3"
	/// plus the template name.
	/// </summary>
	int unique = 2;

	internal void Init(BattleLog log, Item _rare, ButtonResultHandler _closeEv){
		m_CloseEv = _closeEv;
		m_Log = log;
		m_ItemImgText = _rare.Key;

		m_ItemDescText = Locale.GetText(1967).Replace("&item", _rare.TitleText);

		m_WinNameText = log.Opponent_info.GetPlayerName();
		// Caps the item image at the background's height minus 10 units.
		m_ItemImg.maxHeight = m_ItemImgBG.transform.localScale.y - 10f;
		m_ItemImg.useMaxHeight = true;
		m_ItemImg.m_UseAutoPixelPerfect = true;

		string increment = string.Empty;

		foreach(var vItem in log.not_won_items)
		{
			var go = Instantiate(blankItem.gameObject) as GameObject;
			go.name = (++unique) + go.name;
			go.GetComponent<UITexture>().TextureName = vItem.Key;
			go.transform.parent = RewardGroup.transform;
			go.transform.localScale     = new Vector3(40f, 40f, 0f);
			go.transform.localPosition  = new Vector3(0f, 0f, -1f); 

			// Builds a comma-separated list: "A", then "A, B".
			increment += (increment==string.Empty?string.Empty:", ") + vItem.TitleText;

		}

		// Any not-won item flips isHeroWin, and Start then shows this colored list instead of the
		// winner name.
		if(log.not_won_items.Count > 0)
		{
			isHeroWin = false;
			m_WonItemsDesc.text = Locale.GetText(1643).Replace("&ingredient", "[FEA388]" + increment + "[-]");
		}
		else
		{
			isHeroWin = true;
		}
	}

	private void CreateAwards()
	{
		FightResult fr = m_Log.fResult;

		string next = string.Empty;

		// Negative amounts are made positive before display.
		if(fr.gold < 0)	   fr.gold	   *= -1;
		if(fr.shrooms < 0) fr.shrooms  *= -1;
		if(fr.minions < 0) fr.minions  *= -1;
		if(fr.money4 < 0)  fr.money4   *= -1;

		// The first reward fills the template, and each later one clones it. Example: with gold 50
		// and exp 10, gold fills the template and exp is cloned.
		if(fr.gold > 0)
		{
			AddRewardItem("i_gold", World.GetText(fr.gold), ColorManager.GetColor(EColor.gold), next != string.Empty);
			next += "1";
		}
		if(fr.shrooms > 0)
		{
			AddRewardItem("i_shroo", World.GetText(fr.shrooms), ColorManager.GetColor(EColor.shrooms), next != string.Empty);
			next += "1";
		}
		if(fr.money4 > 0)
		{
			AddRewardItem("i_token", World.GetText(fr.money4), ColorManager.GetColor(EColor.gold), next != string.Empty);
			next += "1";
		}

		if(fr.minions > 0)
		{
			AddRewardItem("i_minions", World.GetText(fr.minions), ColorManager.GetColor(EColor.minions), next != string.Empty);
			next += "1";
		}
		
		// Experience is omitted when the opponent won.
		if (fr.exp > 0 && m_Log.winner != EWinner.opponent)
		{
			AddRewardItem("i_exper", World.GetText(fr.exp), ColorManager.GetColor(EColor.white), next != string.Empty);
			next += "1";
		}
	}

	/// <summary>
	/// With _create false, the existing template icon and label are filled in. With true, both are
	/// cloned, the icon at scale 40 and the text at 18, with the text drawn at z -1.
	/// </summary>
	private void AddRewardItem(string icon, string text, Color color, bool _create)
	{
		if(!_create)
		{
			rewardSprite.spriteName = icon;
			rewardText.text = text;
			rewardText.color = color;
			RewardGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
			return;
		}
		GameObject go = Instantiate(rewardSprite.gameObject) as GameObject;
		go.name = ++unique + go.name;
		go.GetComponent<UISprite>().spriteName = icon;
		go.transform.parent = RewardGroup.transform;
		go.transform.localScale = new Vector3(40f, 40f, 0f);
		go.transform.localPosition = new Vector3(0f, 0f, 0f); 

		GameObject goText = Instantiate(rewardText.gameObject) as GameObject;
		goText.name = ++unique + goText.name;
		goText.transform.parent = RewardGroup.transform;
		goText.transform.localScale     = new Vector3(18f, 18f, 0f);
		goText.transform.localPosition  = new Vector3(0f, 0f, -1f); 
		goText.GetComponent<UILabel>().text = text;
		goText.GetComponent<UILabel>().color = color;

		RewardGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
	}

	private void CreateWonItems()
	{
		foreach(var vItem in m_Log.won_items)
		{
			// Each won item gets an empty holder with a 34x40 frame sprite and a blankItem clone
			// at z -2, capped at height 40.
			GameObject item = new GameObject();
			item.transform.parent = RewardGroup.transform;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			UISprite _frame = NGUITools.AddSprite(item, World.GetWindowsAtlas(), "empty_sprite");
			_frame.transform.localScale = new Vector3(34f, 40f, 1f);

			GameObject underIcon = Instantiate(blankItem.gameObject) as GameObject;
			underIcon.transform.parent = item.transform;
			underIcon.transform.localScale     = new Vector3(40f, 40f, 1f);
			underIcon.transform.localPosition  = new Vector3(0f, 0f, -2f);
			underIcon.name = (++unique) + underIcon.name;
			UITexture _icon = underIcon.GetComponent<UITexture>();
			_icon.maxHeight = 40f;
			_icon.useMaxHeight = true;
			_icon.m_UseAutoPixelPerfect = true;
			_icon.TextureName = vItem.Key;
		}
	}

	private void OnClickBtn()
	{
		// Destroy takes effect at the end of the frame, so the callback still runs.
		Destroy(this.gameObject);
		m_CloseEv(null, EButton.Ok);
	}

	// Use this for initialization
	void Start () 
	{
		m_ItemDesc.text = m_ItemDescText;
		m_WinName.text  = Locale.GetText(1968).Replace("&name", m_WinNameText);
		m_ItemImg.m_UseAutoPixelPerfect = true;
		m_ItemImg.TextureName   = m_ItemImgText;

		// These calls run in Start because they need the m_Log set by Init.
		CreateWonItems();
		CreateAwards();

		if(!isHeroWin)
		{
			m_WinName.gameObject.SetActiveRecursively(false);
			m_WonItemsDesc.gameObject.SetActiveRecursively(true);
		}
		else
		{
			m_WinName.gameObject.SetActiveRecursively(true);
			m_WonItemsDesc.gameObject.SetActiveRecursively(false);
		}
		RewardGroup.repositionNow = true;
	}
}
