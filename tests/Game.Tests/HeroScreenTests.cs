using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class HeroScreenTests
{
	readonly ITestOutputHelper log;
	public HeroScreenTests(ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void Scratch()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			Account hero = game.Server.State.Accounts.Single();
			hero.Items.Add(game.Server.State.NewItem("weapon", ServerState.Catalogue["weapon"][0]));
			hero.Items.Add(game.Server.State.NewItem("weapon", ServerState.Catalogue["weapon"][1]));
			game.Run("key Escape", "key Escape");
			game.Start();
			game.Run("send GUIHud OnClickHero", "wait 2");
			HeroHandler h = GameObject.Find("TabEquip").transform.parent.GetComponent<HeroHandler>(); log.WriteLine(game.Screen);
			foreach (ValueItem v in h.m_HeroItems) log.WriteLine("before " + v.m_item.Key + " " + v.m_StartHolder + "->" + v.m_CurrentHolder);
			game.Run("send Bag1 OnClick", "send Bag1 OnClick", "wait 1");
			foreach (ValueItem v in h.m_HeroItems) log.WriteLine("after " + v.m_item.Key + " " + v.m_StartHolder + "->" + v.m_CurrentHolder);
			log.WriteLine(game.Screen);
		}
	}
}
