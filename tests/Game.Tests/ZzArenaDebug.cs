using System.IO;
using System.Linq;
using GameServerStub;
using Xunit;

public class ZzArenaDebug
{
	[Fact]
	public void Dump()
	{
		using (Session game = new Session())
		{
			StringWriter o = new StringWriter();
			game.NewHero();
			Account hero = game.Server.State.Accounts.First(a => a.Mail == "anna@mail.test");
			game.Run("send Bld_guard OnClick", "wait 3", "send ButtonGuard OnClick", "wait 3");
			hero.GuardTill = ServerState.Now - 1;
			game.Run("send GUIHud OnClickBack", "wait 3"); o.WriteLine("events pending " + hero.PendingEvents.Count + " dialogs " + string.Join(",", Dlg.DialogListNGUI.Keys) + " locked " + World.Instance.IsCameraLocked + " scr " + World.GetCurrentScreen() + " " + ArenaBattleFieldHandler.IsActive + MerchantHandler.IsActive + MarketHandler.IsActive + QuestHandler.isActive); game.Run("wait 5");
			o.WriteLine("=== after back\n" + game.Screen);
			hero.Level = 5; hero.Gold = 60;
			game.Run("send GUIDialog/Buttons/Button1 OnClick", "send Bld_cave OnClick", "wait 3", "send Mining OnClick", "wait 1", "send Mine1 OnClick", "wait 3", "send ButtonCancel OnClick", "wait 3");
			o.WriteLine("=== after cancel\n" + game.Screen);
			File.WriteAllText("/tmp/arena-debug.txt", o.ToString());
		}
	}
}
