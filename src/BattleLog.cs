using System.Collections.Generic;

/// <summary>
/// A fight as the server logged it, ready to be replayed: both fighters as they entered it, the
/// rounds, one clip per fighter whose "hit" events carry the damage taken, and the outcome for
/// the player.
/// </summary>
public class BattleLog
{
	internal int FightLogID;
	internal CharacterInfo Hero_info;
	internal CharacterInfo Opponent_info;
	internal List<BattleLogElement> Log = new List<BattleLogElement>();
	internal SpriteAnimationClip HeroClip;
	internal SpriteAnimationClip OpponentClip;
	/// <summary>
	/// Damage the hero and the opponent took in all.
	/// </summary>
	internal int HeroDamage;
	internal int OppoDamage;
	internal EWinner winner = EWinner.draw;
	internal FightResult fResult = new FightResult();
	internal int save_money1;
	internal int save_money2;
	internal int save_money4;
	internal int wall_defence;
	internal List<Item> won_items = new List<Item>();
	internal List<Item> not_won_items = new List<Item>();
}
