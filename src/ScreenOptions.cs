/*
 * Maps screens and panels to fixed GameObject names, each method returning one string. Some
 * methods return another method's result, so editing the target renames its aliases too. Others
 * repeat the same literal on their own, and editing one of those leaves its twins unchanged.
 */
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
		// PopupWindow returns the same literal separately.
		return "GUIHeroInActivityPanel";
	}

	internal static string AddFriends()
	{
		// GetAddFriendsParent and GetPlayerProfileHolder return this same literal on their own.
		return "GUIAddFriends";
	}

	internal static string ArenaBattle()
	{
		// BattleField returns the same literal separately.
		return "GUIArenaBattle";
	}

	internal static string Bartender()
	{
		// Equals the last part of the prefab path that BartenderScreen opens,
		// GUIInterface/GUITavernBartender.
		return "GUITavernBartender";
	}

	internal static string ChatMessage()
	{
		// GetEquipWindowLayer, GetTopLeftPlayerDataHolder and GuiRenderOnTop repeat this literal.
		return "GUIChatMessage";
	}

	internal static string CreateDefault()
	{
		// Resolves to the HUD name through GetHudObjectName.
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

	/// <summary>
	/// Equals the file name in the prefab path that ForgeVillageScreen opens.
	/// </summary>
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
		return ItemTimer();
	}

	internal static string GetBattleResultLayer()
	{
		// Debriefing returns this literal separately.
		return "GUIDebriefing";
	}

	internal static string GetBattleWindowsLayer()
	{
		return "GUIBattleWindow";
	}

	/// <summary>
	/// GUIMarket differs from Market's GUIMarketBase.
	/// </summary>
	internal static string GetClip()
	{
		return "GUIMarket";
	}

	internal static string DragonRating()
	{
		return "GUIDragonRating";
	}

	internal static string GetDefault()
	{
		// HeroScreen and HeroEditScreen both name their views with this, so each view is called
		// GUIWindow.
		return "GUIWindow";
	}

	internal static string GetDefaultParent()
	{
		// GetGuiRoot, GetPlayerProfileParent and PlayerProfile repeat this literal on their own.
		return "GUIPlayerProfile";
	}

	internal static string CraftResultDialog()
	{
		return "GUICraftResultDialog";
	}

	internal static string GetDragonBombTutorialHolder()
	{
		// Resolves through TutorialPanel, as the other two dragon tutorial holders do.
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

	/// <summary>
	/// Differs from GetTutorialCanvasName, which returns "Canvas".
	/// </summary>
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
		// Target of CreateDefault, Hud, HudRootName and ScreenHud; a change here renames all four.
		return "GUIHud";
	}

	internal static string QuestDebriefing()
	{
		return "GUIQuestDebriefing";
	}

	internal static string GetLoginScreenName()
	{
		// The login screen resolves to GetMenuObjectName's GUIMenu.
		return GetMenuObjectName();
	}

	internal static string InviteCodeDialog()
	{
		return "GUIInviteCodeDialog";
	}

	internal static string GetMainScreenLayer()
	{
		// The main screen layer shares the tutorial panel's name.
		return TutorialPanel();
	}

	internal static string GetMenuObjectName()
	{
		return "GUIMenu";
	}

	internal static string GetMerchantTowerWindowName()
	{
		// Resolves through Merchant to GUIMerchant.
		return Merchant();
	}

	internal static string GuildInfo()
	{
		return "GUIGuildInfo";
	}

	internal static string Tasks()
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

	internal static string ForgeRentDialog()
	{
		return "GUIForgeRentDialog";
	}

	internal static string GiftBuy()
	{
		return "GUIGiftBuy";
	}

	internal static string GetTopLeftPlayerDataHolder()
	{
		return "GUIChatMessage";
	}

	internal static string GetTowerWindowName()
	{
		// Resolves through UpWnd to GUIUpWnd.
		return UpWnd();
	}

	internal static string GetTutorialCanvasName()
	{
		return "Canvas";
	}

	internal static string QuestGameSelector()
	{
		return "GUIQuestGameSelector";
	}

	internal static string GetVillageSceneName()
	{
		// Resolves through Village to GUIVillage.
		return Village();
	}

	internal static string Guard()
	{
		// Equals the file name of the prefab that GuardScreen opens.
		return "GUIGuard";
	}

	internal static string ChatIgnoreList()
	{
		return "GUIChatIgnoreList";
	}

	internal static string ChatOnline()
	{
		return "GUIChatOnline";
	}

	internal static string GuiRenderOnTop()
	{
		return "GUIChatMessage";
	}

	internal static string SelectDestinationMessage()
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
		// Equals the file name of the prefab that InfoBoardScreen opens.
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
		// Equals the file name of the prefab that MarketScreen opens.
		return "GUIMarketBase";
	}

	internal static string PlayerProfile()
	{
		return "GUIPlayerProfile";
	}

	internal static string PopupWindow()
	{
		// ActivityPanelName returns the same literal separately.
		return "GUIHeroInActivityPanel";
	}

	internal static string QuestBattle()
	{
		// BattlefieldQuest returns this literal separately.
		return "GUIQuestBattle";
	}

	internal static string ShroomsDealer()
	{
		// Equals the file name of the prefab that ShroomsDealerScreen opens.
		return "GUIShroomsDealer";
	}

	internal static string SmallTargetWindow()
	{
		return UpWnd();
	}

	internal static string TutorMining()
	{
		// Like TutorAlchemy, Str_lock_img and the tutorial names, this name has no GUI prefix.
		return "tutor_mining";
	}

	internal static string TutorAlchemy()
	{
		return "tutor_alchemy";
	}

	internal static string Str_lock_img()
	{
		return "lock_img";
	}

	internal static string SuspiciousStranger()
	{
		// The name differs from the method's; it equals the file name of the prefab that
		// SuspiciousStrangerScreen opens.
		return "GUITavernStranger";
	}

	internal static string Tavern()
	{
		// Equals the file name of the prefab that TavernScreen opens.
		return "GUITavern";
	}

	internal static string TowerWindow()
	{
		return Merchant();
	}

	internal static string TransactionProcessName()
	{
		return Merchant();
	}

	internal static string TutorialPanel()
	{
		// Target of the three dragon tutorial holders, GetMainScreenLayer, TutorialRootName and
		// TutorialObjectName; a change here renames all six.
		return "tutorial";
	}

	internal static string TutorialRootName()
	{
		return TutorialPanel();
	}

	internal static string MinigGame()
	{
		return "GUIMinigGame";
	}

	internal static string TowerDefence()
	{
		return "GUITowerDefence";
	}

	internal static string DragonOutro()
	{
		return "GUIDragonOutro";
	}

	internal static string ItemTimerBack()
	{
		return "ItemTimerBack";
	}

	internal static string ItemTimer()
	{
		// Target of GetBagName, so the bag also gets this name.
		return "ItemTimer";
	}

	internal static string ForcePassChange()
	{
		return "GUIDlgForcePassChange";
	}

	internal static string Mining()
	{
		return "GUImining";
	}

	internal static string UpWnd()
	{
		// Target of GetTowerWindowName and SmallTargetWindow.
		return "GUIUpWnd";
	}

	internal static string TutorialObjectName()
	{
		return TutorialPanel();
	}

	internal static string Chat()
	{
		return "GUIChat";
	}

	internal static string Fair()
	{
		return "GUIFair";
	}

	internal static string FairGames()
	{
		return "GUIFairGames";
	}

	internal static string FairChallenges()
	{
		return "GUIFairChallenges";
	}

	internal static string BattlefieldQuest()
	{
		return "GUIQuestBattle";
	}

	internal static string Guarding()
	{
		return "GUIGuarding";
	}

	internal static string Guild()
	{
		return "GUIGuild";
	}

	internal static string Barracks()
	{
		return "GUIBarracks";
	}

	internal static string GuildTreasury()
	{
		return "GUIGuildTreasury";
	}

	internal static string GuildWalls()
	{
		return "GUIGuildWalls";
	}

	internal static string GuildCreate()
	{
		return "GUIGuildCreate";
	}

	internal static string GuildFlagEditor()
	{
		return "GUIGuildFlagEditor";
	}

	internal static string GuildWindow()
	{
		return "GUIGuildWindow";
	}

	internal static string Arena()
	{
		return "GUIArena";
	}

	internal static string Online()
	{
		return "GUIOnline";
	}

	internal static string Debriefing()
	{
		return "GUIDebriefing";
	}

	internal static string Merchant()
	{
		// Target of GetMerchantTowerWindowName, TowerWindow and TransactionProcessName; a change
		// here renames all three.
		return "GUIMerchant";
	}

	internal static string BattleField()
	{
		return "GUIArenaBattle";
	}

	internal static string AlchemyRoom()
	{
		return "GUIAlchemyRoom";
	}

	internal static string AlchemyCauld()
	{
		return "GUIAlchemyCauld";
	}

	internal static string Village()
	{
		// Target of GetVillageSceneName.
		return "GUIVillage";
	}

	internal static string ScreenHud()
	{
		// Resolves to GUIHud, like Hud and HudRootName.
		return GetHudObjectName();
	}

	internal static string SlotMashine()
	{
		return "GUISlotMashine";
	}

	internal static string Mansion()
	{
		return "GUIMansion";
	}

	internal static string Shell()
	{
		return "GUIShell";
	}

	internal static string WheelOfFortune()
	{
		return "WheelOfFortune";
	}

	internal static string GameBow()
	{
		return "GUIGameBow";
	}

	internal static string Dragon()
	{
		return "GUIDragon";
	}

	internal static string ForgeVillageForger()
	{
		return "GUIForgeVillageForger";
	}

	internal static string ForgeVillageRent()
	{
		return "GUIForgeVillageRent";
	}

	internal static string GameForge3x3()
	{
		return "GUIGameForge3x3";
	}

	internal static string GameForge4x4()
	{
		return "GUIGameForge4x4";
	}

	internal static string ForgeVillageStithy()
	{
		return "GUIForgeVillageStithy";
	}

	internal static string QuestStartMinigameDialog()
	{
		return "GUIQuestStartMinigameDialog";
	}
}
