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
			// A second account registered from the login view starts on the intro again; leaving it leads to hero creation,
			// with no way back to the intro.
			foreach (string mail in new[] { "bob@mail.test", "carl@mail.test" })
				game.Run("send ButtonLogin OnClick", "send TabRegister OnClick", "type InputMail " + mail, "type InputPass secret12", "send ButtonRegister OnClick", "wait 3");
			Assert.Equal(EScreenID.intro, World.GetCurrentScreen());
			game.Run("key Escape", "wait 1", "key Escape", "wait 1");
			Assert.Equal(EScreenID.craft_hero, World.GetCurrentScreen());
			Assert.Empty(UnityEngine.Engine.Exceptions);
		}
	}
}
