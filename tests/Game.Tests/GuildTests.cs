using System.Linq;
using GameServerStub;
using Xunit;

// The guild screen (EScreenID.guild) is blocked by the code with its in-progress dialog; the other
// guild screens open only from code (GuildHandler on the blocked screen), so the tests open them
// as that code does and go on with the player's input.
public class GuildTests
{
	static void Open(Session game, EScreenID screen)
	{
		World.GoToScreenWithData(screen, new ScreenState());
		game.Run("wait 2");
	}

	[Fact]
	public void GuildScreenShowsItsInProgressDialog()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			World.AssignScreenSimple(EScreenID.guild);
			game.Run("wait 1");
			Assert.True(Dlg.DialogListNGUI.ContainsKey(DialogID.guild_in_progress));
			Assert.Contains("GUIVillage", game.Screen);
		}
	}

	[Fact]
	public void LeaderUpgradesRenamesAndReflagsHisGuild()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			ServerState state = game.Server.State;
			Account hero = state.Accounts.Single();
			Guild guild = state.NewGuild(hero, "Knights", "We ride", "11111011");
			guild.Money1 = 1500;
			guild.Money2 = 15;
			// The next login brings guild_id; the client loads its guild (GetGuild, GetGuildUpgradeData).
			game.Restart();
			Assert.Equal(guild.Id, World.UiLayerController.Id);

			Open(game, EScreenID.guild_hq);
			Assert.Contains("GUIGuildWindow", game.Screen);
			Assert.Contains("1500[-] [i:i_gold] , [dc66c2] 15[-]", game.Screen);
			// The HQ's first level costs 1000 and 10 from the treasury; the second (2000) is more than is left.
			game.Run("send GUIGuildWindow/Upgrade/ButtonUpgrade OnClick", "wait 2");
			Assert.Equal(1, guild.HqLvl);
			Assert.Equal(500, guild.Money1);
			game.Run("send GUIGuildWindow/Upgrade/ButtonUpgrade OnClick", "wait 2");
			Assert.Equal(1, guild.HqLvl);
			Assert.True(Dlg.DialogListNGUI.ContainsKey(227));

			// Info tab: a new flag from the editor and a new name, saved with GuildUpdate.
			game.Run("send GUIGuildWindow/Tabs/Info OnClick", "wait 1");
			Assert.Contains("input=\"Knights\"", game.Screen);
			game.Run("send Info/ButtonFlag OnClick", "wait 1", "send ButtonForm OnClick", "send ButtonDone OnClick", "wait 2");
			Assert.Contains("GUIGuildWindow", game.Screen);
			game.Run("type Info/InputName Templars", "send Info/ButtonSave OnClick", "wait 2");
			Assert.Equal("Templars", guild.Name);
			Assert.Equal("21111011", guild.Flag);
			// A name with a space is refused by the client's own check.
			game.Run("type Info/InputName Bad name", "send Info/ButtonSave OnClick", "wait 2");
			Assert.Equal("Templars", guild.Name);

			// Walls: an upgrade paid from what is left.
			Open(game, EScreenID.guild_walls);
			Assert.Contains("GUIGuildWalls", game.Screen);
			game.Run("send GUIGuildWalls/ButtonUpgrade OnClick", "wait 2");
			Assert.Equal(1, guild.WallLvl);
			Assert.Equal(0, guild.Money1);
		}
	}

	[Fact]
	public void PlayerWithoutGuildFindsOneAndAsksToJoin()
	{
		using (Session game = new Session())
		{
			ServerState state = game.Server.State;
			Account leader = state.NewAccount("other");
			leader.Name = "Arthur";
			Guild wolves = state.NewGuild(leader, "Wolves", "Hunters", "31212052");
			game.NewHero();
			Account hero = state.Accounts.Single(a => a.Mail != "");
			Open(game, EScreenID.guild_hq);
			game.Run("send GUIGuildWindow/Tabs/List OnClick", "wait 2");
			Assert.Contains("Name label=\"Wolves\"", game.Screen);
			game.Run("send List/Table/Line/ButtonInfo OnClick", "wait 2");
			Assert.Contains("Header label=\"Wolves\"", game.Screen);
			game.Run("send Buttons/ButtonRequest OnClick", "wait 2");
			Assert.Contains(hero.Id, wolves.Requests);
			// Asked twice: the server refuses, the request stays one.
			game.Run("send Buttons/ButtonRequest OnClick", "wait 2");
			Assert.Single(wolves.Requests);
		}
	}
}
