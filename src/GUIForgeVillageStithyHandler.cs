/// <summary>
/// The forge's stithy screen, in the village or in the player's own mansion forge.
/// </summary>
public class GUIForgeVillageStithyHandler : BaseScreenHandler
{
	/// <summary>
	/// The stithy of the player's own mansion forge rather than the village one.
	/// </summary>
	public bool isMyForge;
}
