using Xunit;

// The guild stays behind the code's own gate (World.AssignScreen shows its in-progress dialog): a tap on the
// village's guild building shows it and the village stays.
public class GuildTests
{
	[Fact]
	public void GuildBuildingShowsItsInProgressDialog()
	{
		using (Session game = new Session())
		{
			game.NewHero();
			game.Run("send Bld_guild OnClick", "wait 1");
			Assert.True(Dlg.DialogListNGUI.ContainsKey(DialogID.guild_in_progress));
			Assert.Contains("Text label=\"The guild is not open yet\"", game.Screen);
			Assert.Contains("GUIVillage", game.Screen);
		}
	}
}
