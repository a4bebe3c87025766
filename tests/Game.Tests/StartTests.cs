using Xunit;

public class StartTests
{
	[Fact]
	public void NewPlayerStartsOnHeroCreation()
	{
		using (Session game = new Session())
		{
			Assert.Contains("ButtonNext", game.Screen);
			Assert.True(game.Server.State.Accounts[0].IsTemp);
		}
	}
}
