/*
 * Animates a compass that spins to one of the quest's mini-game icons. Init puts each entry of
 * game.gameList into the icon slot numbered by its key and groups the slot keys by game type. It
 * then picks a random slot whose type matches game.miniGameType and passes its 1-based number to
 * Set. Set starts eased tweens on ring1 and ring3 toward one angle, which RotateRing1 applies
 * negated and RotateRing3 applies as is.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIQuestGameCompas : MonoBehaviour {


	public Transform ring1;
	public Transform ring2;
	public Transform ring3;
	public Transform[] games;

	int id = 4;
	float rotationTime = 2.0f;
	public void Init(QuestMiniGame game, float timeRotation)
	{

		int gameType_intex = 0;

		this.rotationTime = timeRotation;
		Dictionary<EQuestGame, List<int>> dictionary = new Dictionary<EQuestGame, List<int>>();
		foreach (KeyValuePair<int, QuestMiniGame.QuestMiniGameSelector> current in game.gameList)
		{
			if (dictionary.ContainsKey(current.Value.gameType))
			{
				List<int> list = dictionary[current.Value.gameType];
				list.Add(current.Key);
			}
			else
			{
				List<int> list2 = new List<int>();
				list2.Add(current.Key);
				dictionary.Add(current.Value.gameType, list2);
			}
			this.games[current.Key].GetComponentInChildren<UISprite>().spriteName = current.Value.iconName;
			this.games[current.Key].GetComponentInChildren<UISprite>().MakePixelPerfect();
		}
		// Requires at least one gameList entry of game.miniGameType; the chosen key is shifted to
		// 1-based for Set.
		int random = UnityEngine.Random.Range(0, dictionary[game.miniGameType].Count);
		gameType_intex = dictionary[game.miniGameType][random] + 1;

		Set(gameType_intex);
	}

	void Set(int idx)
	{
		id = idx;
		// Slots are 45 degrees apart on top of a 742-degree base, so slot key 2 (id 3) gives 742 +
		// 90 = 832.
		float targetA = 742 + 45 * (id-1);
		DoRotation(targetA);

		TweenValue to = TweenValue.Begin(ring3.gameObject, rotationTime, targetA);
		to.target = base.transform;
		// The tween calls RotateRing3 on this transform with each value rather than rotating ring3
		// itself.
		to.customFunction = "RotateRing3";
		to.style = UITweener.Style.Once;
		to.method = UITweener.Method.EaseOut;
	}

	void RotateRing3 (float angle)
	{
		ring3.transform.localEulerAngles = new Vector3(0,0,angle);
	}

	void DoRotation (float targetA)
	{
		TweenValue to = TweenValue.Begin(ring1.gameObject, rotationTime, targetA);
		to.target = base.transform;
		to.customFunction = "RotateRing1";
		to.style = UITweener.Style.Once;
		to.method = UITweener.Method.EaseOut;
	}

	void RotateRing1 (float angle)
	{
		// Negated, so ring1 turns the opposite way to ring3.
		ring1.transform.localEulerAngles = new Vector3(0,0,-angle);
	}
}
