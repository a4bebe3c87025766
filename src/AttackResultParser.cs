using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a "fight_log" table into a BattleLog.
/// Keys: "id"; the fighters "user" and "opponent" (player tables as in "current_user") with
/// their "user_items" and "opponent_items" lists; "winner_id" (0 for a draw); "rounds", each
/// {"attacker_id", "damage", "action"}; the player's result "money1", "money2", "money4",
/// "minions", "experience", "user_defence", "opponent_defence"; "wall_defence"; what the wall
/// saved, "save_money1", "save_money2", "save_money4"; and the items "won_items" and
/// "not_won_items" (entries hold "user_item").
/// In a quest fight the opponent is the quest's monster, a boss; a live fight's log may leave
/// out the player, who then fights as he is now.
/// </summary>
internal class AttackResultParser
{
	/// <summary>
	/// The clip each fighter's fight is played on.
	/// </summary>
	const string FighterClip = "hero_blank";

	BattleLog log = new BattleLog();

	internal AttackResultParser(Dictionary<string, object> tbl, bool quest, bool replay)
	{
		if (tbl == null)
		{
			log.Log = null;
			return;
		}
		if (tbl.ContainsKey("id"))
		{
			log.FightLogID = (int)tbl["id"];
		}
		if (tbl.ContainsKey("user") || replay)
		{
			log.Hero_info = ReadFighter(tbl, "user", "user_items");
		}
		else
		{
			log.Hero_info = World.GetCharacter();
		}
		log.Opponent_info = ReadFighter(tbl, "opponent", "opponent_items");
		if (quest)
		{
			log.Opponent_info.CurrRace = ERace.boss;
		}
		int winner = tbl.ContainsKey("winner_id") ? (int)tbl["winner_id"] : 0;
		log.winner = winner == 0 ? EWinner.draw : winner == World.GetCharacter().m_UserID_int ? EWinner.user : EWinner.opponent;
		if (tbl.ContainsKey("rounds"))
		{
			foreach (object obj in (ArrayList)tbl["rounds"])
			{
				Dictionary<string, object> round = (Dictionary<string, object>)obj;
				BattleLogElement element = new BattleLogElement();
				element.HeroAttacks = (int)round["attacker_id"] == log.Hero_info.m_UserID_int;
				element.Damage = (int)round["damage"];
				element.Action = (EActionType)Enum.Parse(typeof(EActionType), (string)round["action"]);
				if (element.HeroAttacks)
				{
					log.OppoDamage += element.Damage;
				}
				else
				{
					log.HeroDamage += element.Damage;
				}
				log.Log.Add(element);
			}
		}
		log.fResult.gold = Item.ReadInt(tbl, "money1", 0);
		log.fResult.shrooms = Item.ReadInt(tbl, "money2", 0);
		log.fResult.money4 = Item.ReadInt(tbl, "money4", 0);
		log.fResult.minions = Item.ReadInt(tbl, "minions", 0);
		log.fResult.exp = Item.ReadInt(tbl, "experience", 0);
		log.fResult.user_defence = tbl.ContainsKey("user_defence") && (bool)tbl["user_defence"];
		log.fResult.opponent_defence = tbl.ContainsKey("opponent_defence") && (bool)tbl["opponent_defence"];
		log.wall_defence = Item.ReadInt(tbl, "wall_defence", 0);
		log.save_money1 = Item.ReadInt(tbl, "save_money1", 0);
		log.save_money2 = Item.ReadInt(tbl, "save_money2", 0);
		log.save_money4 = Item.ReadInt(tbl, "save_money4", 0);
		ReadItems(tbl, "won_items", log.won_items);
		ReadItems(tbl, "not_won_items", log.not_won_items);
		log.HeroClip = BuildClip(true);
		log.OpponentClip = BuildClip(false);
	}

	internal BattleLog GetBattleLog()
	{
		return log;
	}

	static CharacterInfo ReadFighter(Dictionary<string, object> tbl, string userKey, string itemsKey)
	{
		CharacterInfo fighter = new CharacterInfo(TargetKind.opponent);
		if (tbl.ContainsKey(userKey))
		{
			fighter.ApplyPlayerData((Dictionary<string, object>)tbl[userKey], false);
		}
		if (tbl.ContainsKey(itemsKey))
		{
			Dictionary<string, object> items = new Dictionary<string, object>();
			items.Add("user_items", tbl[itemsKey]);
			fighter.LoadItemsFromServer(items);
		}
		return fighter;
	}

	static void ReadItems(Dictionary<string, object> tbl, string key, List<Item> items)
	{
		if (!tbl.ContainsKey(key))
		{
			return;
		}
		foreach (object obj in (ArrayList)tbl[key])
		{
			ItemCategory category;
			items.Add(Item.CreateFromDataOut((Dictionary<string, object>)((Dictionary<string, object>)obj)["user_item"], out category, ECategory.invalid));
		}
	}

	/// <summary>
	/// A fighter's own copy of the fighter clip, played from its first frame to the end of the
	/// fight: a second a round, with a "hit" event in the middle of each round where this fighter
	/// takes the blow (its damage and action), and a "stop" event when the rounds are over. The
	/// events go to the battle's controller on the main camera.
	/// </summary>
	SpriteAnimationClip BuildClip(bool hero)
	{
		SpriteAnimationClip clip = SpriteAnimationUtility.LoadClipFromFile(FighterClip, false);
		int frames = clip.frameRate;
		List<SpriteAnimationEvent> events = new List<SpriteAnimationEvent>();
		for (int i = 0; i < log.Log.Count; i++)
		{
			BattleLogElement round = log.Log[i];
			if (round.HeroAttacks == hero)
			{
				continue;
			}
			SpriteAnimationEvent hit = NewEvent(i * frames + frames / 2, "hit");
			hit.intParameter = round.Damage;
			hit.action = round.Action;
			events.Add(hit);
		}
		int end = log.Log.Count * frames;
		events.Add(NewEvent(end, "stop"));
		clip.events = events.ToArray();
		clip.ComputeEventTimes();
		SpriteAnimationSegment fight = new SpriteAnimationSegment();
		fight.name = "fight";
		fight.startKeyFrame = 0;
		fight.endKeyFrame = end;
		if (clip.animationSegments == null)
		{
			clip.animationSegments = new List<SpriteAnimationSegment>();
		}
		clip.animationSegments.Add(fight);
		clip.scenario = new SpriteAnimationScenario(clip);
		clip.scenario.CurrentStep = clip.scenario.AddStep("fight", "fight", ESpriteAnimationScenarioAction.Play);
		clip.eventReciever = Camera.main.transform;
		return clip;
	}

	static SpriteAnimationEvent NewEvent(int frame, string kind)
	{
		SpriteAnimationEvent e = new SpriteAnimationEvent();
		e.frameIndex = frame;
		e.functionName = "Animation2DEvent";
		e.stringParameter = kind;
		return e;
	}
}
