using System.Linq;
using GameServerStub;
using Xunit;

public class IntroTests
{
	[Fact]
	public void NewGuestSeesTheIntroAndEscapeSkipsItToHeroCreation()
	{
		using (Session game = new Session())
		{
			Assert.Equal(EScreenID.intro, World.GetCurrentScreen());
			Assert.DoesNotContain("ButtonNext", game.Screen);
			Assert.True(game.Server.State.Accounts.Single().IsTemp);
			game.Run("key Escape", "wait 1");
			Assert.Equal(EScreenID.craft_hero, World.GetCurrentScreen());
			Assert.Contains("ButtonNext", game.Screen);
		}
	}
}
