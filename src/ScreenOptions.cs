using UnityEngine;

/// <summary>
/// Holder class for per-screen dialog options: the names given to the views that World.CreateDialog
/// creates and the names later looked up with GameObject.Find (a name found must be the name given).
/// </summary>
class ScreenOptions
{
	public ScreenOptions()
	{
	}

	internal static string ActivityPanelName()
	{
		return "GUIHeroInActivityPanel";
	}

	internal static string AddFriends()
	{
		return "GUIAddFriends";
	}

	internal static string ArenaBattle()
	{
		return "GUIArenaBattle";
	}

	internal static string Bartender()
	{
		return "GUITavernBartender";
	}

	internal static string ChatMessage()
	{
		return "GUIChatMessage";
	}

	internal static string CreateDefault()
	{
		return GetHudObjectName();
	}

	internal static string DialogWindow()
	{
		return "GUIConfirmTransaction";
	}

	internal static string DragonIntroPanel()
	{
		return "GUIDragonIntro";
	}

	internal static string DragonRatingInf()
	{
		return "GUIDragonRatingInf";
	}

	internal static string DragonRewardPanel()
	{
		return "GUIPopupDragonReward";
	}

	internal static string ForgeVillage()
	{
		return "GUIForgeVillage";
	}

	internal static string GUIWindowTutorName()
	{
		return "GUITutorPane";
	}

	internal static string GetAddFriendsParent()
	{
		return "GUIAddFriends";
	}

	internal static string GetBagName()
	{
		return acw();
	}

	internal static string GetBattleResultLayer()
	{
		return "GUIDebriefing";
	}

	internal static string GetBattleWindowsLayer()
	{
		return "GUIBattleWindow";
	}

	internal static string GetClip()
	{
		return "GUIMarket";
	}

	internal static string GetCommonScreenPath()
	{
		return "GUIDragonRating";
	}

	internal static string GetDefault()
	{
		return "GUIWindow";
	}

	internal static string GetDefaultParent()
	{
		return "GUIPlayerProfile";
	}

	internal static string GetDialogCamera()
	{
		return "GUICraftResultDialog";
	}

	internal static string GetDragonBombTutorialHolder()
	{
		return TutorialPanel();
	}

	internal static string GetDragonRatingTutorialHolder()
	{
		return TutorialPanel();
	}

	internal static string GetDragonTutorialHolder()
	{
		return TutorialPanel();
	}

	internal static string GetEquipWindowLayer()
	{
		return "GUIChatMessage";
	}

	internal static string GetGUICanvasName()
	{
		return "SceneCanvas";
	}

	internal static string GetGiftShopPage()
	{
		return "GUIGiftShop";
	}

	internal static string GetGuiRoot()
	{
		return "GUIPlayerProfile";
	}

	internal static string GetHelpObjectName()
	{
		return "GUIHelp";
	}

	internal static string GetHelpScreenName()
	{
		return GetHelpObjectName();
	}

	internal static string GetHudObjectName()
	{
		return "GUIHud";
	}

	internal static string GetInterfaceName()
	{
		return "GUIQuestDebriefing";
	}

	internal static string GetLoginScreenName()
	{
		return GetMenuObjectName();
	}

	internal static string GetMainHud()
	{
		return "GUIInviteCodeDialog";
	}

	internal static string GetMainScreenLayer()
	{
		return TutorialPanel();
	}

	internal static string GetMenuObjectName()
	{
		return "GUIMenu";
	}

	internal static string GetMerchantTowerWindowName()
	{
		return afm();
	}

	internal static string GetMoreInfoRoot()
	{
		return "GUIGuildInfo";
	}

	internal static string GetPanelUIRoot()
	{
		return "GUITasks";
	}

	internal static string GetPassChangeScreenName()
	{
		return "GUIDlgPassChange";
	}

	internal static string GetPlayerProfileHolder()
	{
		return "GUIAddFriends";
	}

	internal static string GetPlayerProfileParent()
	{
		return "GUIPlayerProfile";
	}

	internal static string GetPopupCamera()
	{
		return "GUIForgeRentDialog";
	}

	internal static string GetShopPage()
	{
		return "GUIGiftBuy";
	}

	internal static string GetTopLeftPlayerDataHolder()
	{
		return "GUIChatMessage";
	}

	internal static string GetTowerWindowName()
	{
		return adp();
	}

	internal static string GetTutorialCanvasName()
	{
		return "Canvas";
	}

	internal static string GetUnderscreen()
	{
		return "GUIQuestGameSelector";
	}

	internal static string GetVillageSceneName()
	{
		return aft();
	}

	internal static string Guard()
	{
		return "GUIGuard";
	}

	internal static string GuiExtra()
	{
		return "GUIChatIgnoreList";
	}

	internal static string GuiOverlay()
	{
		return "GUIChatOnline";
	}

	internal static string GuiRenderOnTop()
	{
		return "GUIChatMessage";
	}

	internal static string GuiRoot()
	{
		return "GUISelectDestinationMessage";
	}

	internal static string Hud()
	{
		return GetHudObjectName();
	}

	internal static string HudRootName()
	{
		return GetHudObjectName();
	}

	internal static string InfoBoard()
	{
		return "GUIInfoBoard";
	}

	internal static string LoginDialogName()
	{
		return "GUILoginDlg_new";
	}

	internal static string Loader()
	{
		return "GUILoader";
	}

	internal static string Market()
	{
		return "GUIMarketBase";
	}

	internal static string PlayerProfile()
	{
		return "GUIPlayerProfile";
	}

	internal static string PopupWindow()
	{
		return "GUIHeroInActivityPanel";
	}

	internal static string QuestBattle()
	{
		return "GUIQuestBattle";
	}

	internal static string ShroomsDealer()
	{
		return "GUIShroomsDealer";
	}

	internal static string SmallTargetWindow()
	{
		return adp();
	}

	internal static string Step57TargetName()
	{
		return "tutor_mining";
	}

	internal static string Step58TargetName()
	{
		return "tutor_alchemy";
	}

	internal static string Str_lock_img()
	{
		return "lock_img";
	}

	internal static string SuspiciousStranger()
	{
		return "GUITavernStranger";
	}

	internal static string Tavern()
	{
		return "GUITavern";
	}

	internal static string TowerWindow()
	{
		return afm();
	}

	internal static string TransactionProcessName()
	{
		return afm();
	}

	internal static string TutorialPanel()
	{
		return "tutorial";
	}

	internal static string TutorialRootName()
	{
		return TutorialPanel();
	}

	internal static string acl()
	{
		return "GUIMinigGame";
	}

	internal static string acm()
	{
		return "GUITowerDefence";
	}

	internal static string aco()
	{
		return "GUIDragonOutro";
	}

	internal static string acv()
	{
		return "ItemTimerBack";
	}

	internal static string acw()
	{
		return "ItemTimer";
	}

	internal static string ade()
	{
		return "GUIDlgForcePassChange";
	}

	internal static string adm()
	{
		return "GUImining";
	}

	internal static string adp()
	{
		return "GUIUpWnd";
	}

	internal static string ady()
	{
		return TutorialPanel();
	}

	internal static string aea()
	{
		return "GUIChat";
	}

	internal static string aec()
	{
		return "GUIFair";
	}

	internal static string aed()
	{
		return "GUIFairGames";
	}

	internal static string aee()
	{
		return "GUIFairChallenges";
	}

	internal static string ael()
	{
		return "GUIQuestBattle";
	}

	internal static string aep()
	{
		return "GUIGuarding";
	}

	internal static string aeq()
	{
		return "GUIGuild";
	}

	internal static string aer()
	{
		return "GUIBarracks";
	}

	internal static string aes()
	{
		return "GUIGuildTreasury";
	}

	internal static string aet()
	{
		return "GUIGuildWalls";
	}

	internal static string aeu()
	{
		return "GUIGuildCreate";
	}

	internal static string aev()
	{
		return "GUIGuildFlagEditor";
	}

	internal static string aew()
	{
		return "GUIGuildWindow";
	}

	internal static string afi()
	{
		return "GUIArena";
	}

	internal static string afk()
	{
		return "GUIOnline";
	}

	internal static string afl()
	{
		return "GUIDebriefing";
	}

	internal static string afm()
	{
		return "GUIMerchant";
	}

	internal static string afn()
	{
		return "GUIArenaBattle";
	}

	internal static string afq()
	{
		return "GUIAlchemyRoom";
	}

	internal static string afs()
	{
		return "GUIAlchemyCauld";
	}

	internal static string aft()
	{
		return "GUIVillage";
	}

	internal static string afu()
	{
		return GetHudObjectName();
	}

	internal static string afv()
	{
		return "GUISlotMashine";
	}

	internal static string afw()
	{
		return "GUIMansion";
	}

	internal static string agi()
	{
		return "GUIShell";
	}

	internal static string agj()
	{
		return "WheelOfFortune";
	}

	internal static string agk()
	{
		return "GUIGameBow";
	}

	internal static string agl()
	{
		return "GUIDragon";
	}

	internal static string agn()
	{
		return "GUIForgeVillageForger";
	}

	internal static string ago()
	{
		return "GUIForgeVillageRent";
	}

	internal static string agq()
	{
		return "GUIGameForge3x3";
	}

	internal static string agr()
	{
		return "GUIGameForge4x4";
	}

	internal static string ags()
	{
		return "GUIForgeVillageStithy";
	}

	internal static string agz()
	{
		return "GUIQuestStartMinigameDialog";
	}
}
