using System.Collections.Generic;
using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class HeroScreenTests
{
	readonly ITestOutputHelper log;
	public HeroScreenTests(ITestOutputHelper log) { this.log = log; }

	static Account Enter(Session game, System.Action<Account> prepare)
	{
		game.NewHero();
		Account hero = game.Server.State.Accounts.Single();
		prepare(hero);
		game.Run("key Escape", "key Escape");
		game.Start();
		game.Run("send GUIDialog/Buttons/Button2 OnClick", "send GUIHud OnClickHero", "wait 2");
		return hero;
	}

	static Dictionary<string, object> Give(Account hero, ServerState state, string category, int entry)
	{
		Dictionary<string, object> item = state.NewItem(category, ServerState.Catalogue[category][entry]);
		hero.Items.Add(item);
		return item;
	}

	void Dump(Account hero, string tag)
	{
		foreach (var i in hero.Items) log.WriteLine(tag + " " + i["key"] + " in_use=" + i["in_use"] + (i.ContainsKey("active_till") ? " till=" + i["active_till"] : ""));
		log.WriteLine(tag + " life=" + hero.Life + "/" + hero.MaxLife);
	}

	[Fact]
	public void Scratch1()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, h => { Give(h, game.Server.State, "weapon", 0); Give(h, game.Server.State, "outfit", 1)["in_use"] = true; });
			log.WriteLine(game.Screen);
			game.Run("send Bag1 OnClick", "send Bag1 OnClick", "wait 1", "send WearHelmet OnClick", "send WearHelmet OnClick", "wait 1");
			log.WriteLine(game.Screen);
			game.Run("send ButtonBack OnClick", "wait 3");
			Dump(hero, "S1");
		}
	}

	[Fact]
	public void Scratch2()
	{
		using (Session game = new Session())
		{
			Account hero = Enter(game, h => { Give(h, game.Server.State, "potion", 0); Give(h, game.Server.State, "boost", 0); h.Life = 30; });
			game.Run("send TabMagic OnClick", "wait 1");
			log.WriteLine(game.Screen);
			game.Run("send Magic1 OnClick", "send Magic1 OnClick", "wait 1");
			log.WriteLine("AFTER POTION " + game.Screen);
			game.Run("send Magic2 OnClick", "send Magic2 OnClick", "wait 1");
			log.WriteLine("AFTER BOOST " + game.Screen);
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "wait 3");
			log.WriteLine("AFTER OK " + game.Screen);
			Dump(hero, "S2a");
			game.Run("send ButtonBack OnClick", "wait 3");
			Dump(hero, "S2");
		}
	}
}
