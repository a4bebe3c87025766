using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;

public class DragonTests
{
	// The dragon's intro ends, dialog 247 offers the fight, and its first button opens the battle map.
	static void EnterBattle(Session game)
	{
		game.Run("send Skip OnClick", "wait 1");
		Dlg.DialogListNGUI[247].transform.Find("Buttons/Button1").gameObject.SendMessage("OnClick");
		game.Run("wait 3");
	}

	// A bomb from the gun: a press on its sight, a short drag down to draw, the release; it flies up into the dragon's head.
	static void Shoot(Session game)
	{
		game.Run("send Cannon OnPress true", "send Cannon OnDrag 0,-4", "wait 0.1", "send Cannon OnPress false", "wait 2");
	}

	// The dragon shoots by itself (its fireball clip sends OnDragonFireBall); a second at a time until the hero's
	// life, or the shield, has taken that many fireballs.
	static void TakeFireballs(Session game, int count)
	{
		int hit = World.GetCharacter().GetLife() + World.GetCharacter().ResourceStore.CountShell;
		for (int second = 0; count > 0 && second < 120; second++)
		{
			game.Run("wait 1");
			int now = World.GetCharacter().GetLife() + World.GetCharacter().ResourceStore.CountShell;
			if (now != hit)
				count--;
			hit = now;
		}
		Assert.Equal(0, count);
	}

	// A second at a time (at most two minutes) until the dragon's shadow is shown or gone (it goes while the dragon is on
	// the ground); the fireballs that hit the hero meanwhile are counted.
	static int WaitForShadow(Session game, bool shown)
	{
		int taken = 0;
		int hit = World.GetCharacter().GetLife();
		for (int second = 0; game.Screen.Contains("Shadow") != shown && second < 120; second++)
		{
			game.Run("wait 1");
			if (World.GetCharacter().GetLife() != hit)
				taken++;
			hit = World.GetCharacter().GetLife();
		}
		Assert.Equal(shown, game.Screen.Contains("Shadow"));
		return taken;
	}

	[Fact]
	public void DragonArrivesIsFoughtAndBeatenWithAReward()
	{
		using (Session game = new Session())
		{
			game.Server.State.DragonHealth = 60;
			Dragon dragon = game.Server.State.SummonDragon();
			game.NewHero();
			// The village's first word of the dragon comes while the tutorial still runs (no intro then);
			// the idle ping after the tutorial's end brings it again.
			game.Run("wait 230");
			Account hero = game.Server.State.Accounts.Single();
			Assert.Contains("GUIDragonIntro", game.Screen);
			EnterBattle(game);
			Assert.Contains("DragonName label=\"" + dragon.Name + "\"", game.Screen);
			Assert.Contains("Bar slider=1", game.Screen);

			// A bomb in the head: the dragon's health bar falls. Meanwhile the server names no prizes, so the
			// hero's place in the top five is past them.
			int[] prizes = game.Server.State.Money2Prizes;
			game.Server.State.Money2Prizes = new int[0];
			Shoot(game);
			Assert.Contains("Label label=\"50%\"", game.Screen);
			// Two fireballs hit the hero; once more than answers_pack actions wait, they go to the
			// server in one attack with the bomb.
			int life = hero.Life;
			TakeFireballs(game, 2);
			int damage = (hero.MaxLife + game.Server.State.DamagePercentToUser - 1) / game.Server.State.DamagePercentToUser;
			Assert.Equal(life - 2 * damage, hero.Life);
			Assert.Equal(30, dragon.DamageBy[hero.Id]);
			Assert.Contains("Life slider=" + ((float)(life - 2 * damage) / hero.MaxLife).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture), game.Screen);
			// The top five shows the hero with his damage.
			game.Run("send Top/Rating OnClick", "wait 2");
			Assert.Contains("GUIDragonRating", game.Screen);
			Assert.Contains("UserName label=\"" + hero.Name + "\"", game.Screen);
			Assert.Empty(Engine.Exceptions);
			game.Server.State.Money2Prizes = prizes;
			// Meanwhile (the idle timeout waits while the top five is open) the dragon lands at random after 20 s of
			// flight and takes off again after its time on the ground; back in the air it shoots again.
			int taken = 2 + WaitForShadow(game, false);
			taken += WaitForShadow(game, true);
			game.Run("send GUIDragonRating/ButtonBack OnClick", "wait 1");
			TakeFireballs(game, 1);
			taken++;

			// The second bomb beats it: the map closes with the exit, the outro plays and the reward shows.
			Shoot(game);
			game.Run("wait 10");
			Assert.True(dragon.Over);
			Assert.Equal(0, dragon.Health);
			Assert.Equal(60, dragon.DamageBy[hero.Id]);
			Assert.Equal(life - taken * damage, hero.Life);
			Assert.Equal(100 + 30, hero.Gold);
			Assert.Equal(10 + 50, hero.Shrooms);
			string screen = game.Screen;
			Assert.Contains("GUIVillage", screen);
			Assert.DoesNotContain("GUIDragon\n", screen);
			Assert.Contains("GUIPopupDragonReward", screen);
			Assert.Contains("Reward label=\"[i:i_s_gold] [e9b93d]30[-]  [i:i_s_shroo] [dc66c2]50[-]\"", screen);
		}
	}

	// The scene's dragon holiday puts the village dragon up once the dragon has come; a tap on it opens the battle.
	[Fact]
	public void TheVillageDragonLeadsToTheBattle()
	{
		using (Session game = new Session())
		{
			game.Server.State.SummonDragon();
			game.NewHero();
			game.Run("wait 230", "send Skip OnClick", "wait 1", "send GUIDialog/Buttons/Button2 OnClick", "wait 1");
			Assert.DoesNotContain("DragonVillage", game.Screen);
			game.Run("send Bld_fair OnClick", "wait 2", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 2");
			Assert.Contains("DragonVillage", game.Screen.Substring(game.Screen.IndexOf("VillagePanorama")));
			game.Run("send DragonVillage OnClick", "wait 3");
			Assert.Contains("GUIDragon\n", game.Screen);
		}
	}

	[Fact]
	public void TooLittleHealthKeepsThePlayerOut()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			game.Run("key Escape", "key Escape", "wait 1");
			hero.Life = 1;
			game.Server.State.SummonDragon();
			// Back in the game, the login brings the hero's life and the village the dragon; the intro
			// ends with no fight offered.
			game.Start();
			Assert.Contains("GUIDragonIntro", game.Screen);
			game.Run("send Skip OnClick", "wait 1");
			Assert.False(Dlg.DialogListNGUI.ContainsKey(247));
			Assert.DoesNotContain("GUIDragon\n", game.Screen);
		}
	}

	[Fact]
	public void BuyingCostsExperienceAndLeavingSendsTheExit()
	{
		using (Session game = new Session())
		{
			game.Server.State.SummonDragon();
			game.NewHero();
			game.Run("wait 230");
			Account hero = game.Server.State.Accounts.Single();
			hero.Experience = 15;
			EnterBattle(game);
			// A fire bomb costs 20 experience: its buy button does nothing; a shield charge (10) is bought.
			game.Run("send Left/Bomb1 OnClick", "send TooltipLeft/ButtonBuy OnClick", "wait 2");
			Assert.Equal(3, hero.Bomb1);
			Assert.Equal(15, hero.Experience);
			game.Run("send Right/Shield OnClick", "wait 1");
			game.Run("send TooltipRight/ButtonBuy OnClick", "wait 2");
			Assert.Equal(1, hero.Shell);
			Assert.Equal(5, hero.Experience);
			Assert.Contains("Count label=\"1\"", game.Screen);
			// The shield takes the dragon's next fireball; leaving sends it with the exit.
			int life = hero.Life;
			TakeFireballs(game, 1);
			// The cluster bomb's five parts count as one hit, which goes with the exit too.
			game.Run("send Left/Bomb2 OnClick");
			Shoot(game);
			game.Run("wait 3", "send GUIHud/Hud/HudBack/ButtonBack OnClick", "wait 3");
			Assert.Contains("GUIVillage", game.Screen);
			Assert.Equal(0, hero.Shell);
			Assert.Equal(life, hero.Life);
			Assert.Equal(1, hero.Bomb2);
		}
	}

	[Fact]
	public void RatingOfAPastDragonPagesToThePlayersPlace()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			ServerState state = game.Server.State;
			Account hero = state.Accounts.Single();
			Dragon past = state.SummonDragon();
			for (int i = 1; i <= 24; i++)
			{
				Account a = state.NewAccount("d" + i);
				a.Name = "Fighter" + i;
				past.DamageBy[a.Id] = i < 22 ? 1000 - i : 900 - i;
			}
			past.DamageBy[hero.Id] = 950;
			state.EndDragon(true);
			// The info board's dragon event opens the rating window for its dragon.
			game.Run("send Bld_inf_board OnClick", "wait 3", "send Events/Panel/Table/0000000022/ButtonLink OnClick", "wait 2");
			Assert.Contains("UserName label=\"Fighter1\"", game.Screen);
			Assert.DoesNotContain("UserName label=\"" + hero.Name + "\"", game.Screen);
			game.Run("send GUIDragonRatingInf/ButtonWhereI OnClick", "wait 2");
			Assert.Contains("UserName label=\"" + hero.Name + "\"", game.Screen);
			Assert.Contains("Num label=\"22\"", game.Screen);
			Assert.DoesNotContain("UserName label=\"Fighter1\"", game.Screen);
		}
	}
}
