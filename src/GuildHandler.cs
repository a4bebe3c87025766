/*
 * Drives the main guild screen. Start hides the screen transition and queues a guild data request.
 * The building click handlers switch to the matching guild sub-screen with an empty ScreenState.
 */
using UnityEngine;

public class GuildHandler : BaseScreenHandler
{
	private void Awake()
	{
	}

	protected override void Start()
	{
		base.Start();
		World.ToggleTransition(false);

		Packet packet = new GetGuildPacket();
		ServerHandler.QueuePacket(packet);
	}

	private void OnBarracksClick()
	{
		World.GoToScreenWithData(EScreenID.guild_barracks, new ScreenState());
	}

	private void OnWallsClick()
	{
		World.GoToScreenWithData(EScreenID.guild_walls, new ScreenState());
	}

	private void OnTreasuryClick()
	{
		World.GoToScreenWithData(EScreenID.guild_treasury, new ScreenState());
	}

	private void OnHqClick()
	{
		World.GoToScreenWithData(EScreenID.guild_hq, new ScreenState());
	}

	private void OnMerchantClick()
	{
	}

	/// <summary>
	/// Returns true for the main guild screen and its five building sub-screens, and false for any
	/// other id.
	/// </summary>
	public static bool IsGuildScreen(EScreenID screenId)
	{
		if (screenId == EScreenID.guild || screenId == EScreenID.guild_barracks || screenId == EScreenID.guild_hq || screenId == EScreenID.guild_merchant || screenId == EScreenID.guild_treasury || screenId == EScreenID.guild_walls)
			return true;

		return false;
	}
}
