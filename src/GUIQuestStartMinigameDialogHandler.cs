/*
 * Shows the start dialog for the chosen mini-game, fills its labels and icons from the
 * QuestMiniGame and counts down six seconds on the start button. However it closes, whether by the
 * countdown, start, dismiss or escape, OnDestroy invokes the callback once with result as sender,
 * and result is true only when the game was started.
 */
using UnityEngine;
using System;

public class GUIQuestStartMinigameDialogHandler : MonoBehaviour {
	public UILabel captionText;
	public UILabel labelText;
	public UISprite spriteRewardSlot;
	public UISprite spriteReward;
	public UISprite spriteGame;
	public UILabel labelReward;
	public UILabel buttonStartLabel;

	bool result;
	EventHandler callBack;
	public void Init(QuestMiniGame game, EventHandler _callBack)
	{
		callBack = _callBack;

		labelReward.text = game.selectedReward.GetRevardStringValue();

		spriteReward.spriteName = game.selectedReward.rewardIcon.Replace("_of","_on");
		spriteReward.MakePixelPerfect();

		spriteGame.spriteName = game.currentGame.iconName;
		spriteGame.MakePixelPerfect();

		captionText.text = game.GetGameCaption();
		// The localized template's &minigame, &result and &value placeholders are filled in turn.
		labelText.text = Locale.GetText(2050).Replace("&minigame",captionText.text).Replace("&result",GUIQusetGameBase.GetRewardString(game));
		labelText.text =  labelText.text.Replace("&value", game.selectedReward.GetRevardStringValue());
		// Counts from 6 to 0 over six seconds and sends each value to OnSetTimer, which starts the
		// game when it reaches 0.
		TweenValueInt to = TweenValueInt.Begin(gameObject, 6, 6, 0);
		to.target = transform;
		to.functionName = "OnSetTimer";
	}

	void OnSetTimer (int val)
	{
		buttonStartLabel.text = Locale.GetText(1650) + "(" + val + ")";
		if(val==0) OnStartClick();
	}
	void OnStartClick(){
		result = true;
		Destroy(gameObject);
	}
	
	void OnDismissClick(){
		Destroy(gameObject);
	}
	
	void OnGlobalEscapeClick(){
		Destroy(gameObject);
	}
	void OnDestroy(){
		if(callBack!=null) callBack(result,null);
	}
}
