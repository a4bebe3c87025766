/*
 * Routes clicks on the forge rent screen to other screens. isMyForge selects the personal variants
 * (the "_man" games and the mansion stithy) over the village ones for the 3x3 game, the 4x4 game
 * and the stithy. Table and board always open the mansion screens.
 */
using UnityEngine;
using GUIJalrizo;

/// <summary>
/// GUI forge village screen
/// </summary>
public class GUIForgeVillageRentHandler : BaseScreenHandler
{
	public bool isMyForge;

	//-----------------------------------------------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();
	}
	
	void OnGame3x3Click()
	{
		World.GoToScreenWithData(isMyForge ? EScreenID.game_forge_ore_man : EScreenID.game_forge_ore, new ScreenState());
	}
	
	void OnGame4x4Click()
	{
		World.GoToScreenWithData(isMyForge ? EScreenID.game_forge_metal_man : EScreenID.game_forge_metal, new ScreenState());
	}

	void OnStithyClick()
	{
		World.GoToScreenWithData(isMyForge ? EScreenID.forge_mansion_stithy : EScreenID.forge_village_stithy, new ScreenState());
	}

	void OnTableClick()
	{
		World.GoToScreenWithData(EScreenID.forge_mansion_table, new ScreenState());
	}

	void OnBoardClick()
	{
		World.GoToScreenWithData(EScreenID.forge_mansion_board, new ScreenState());
	}

}
