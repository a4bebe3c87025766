/// <summary>
/// Records a screen id with an optional state; the parameterless form takes the current screen and
/// its state from World, so a current screen base must exist.
/// </summary>
internal class ScreenState
{
	internal ScreenState(EScreenID id)
	{
		this.screenId = id;
		this.state = null;
	}

	internal ScreenState(EScreenID id, object tg)
	{
		this.screenId = id;
		this.state = tg;
	}

	internal ScreenState()
	{
		this.screenId = World.GetCurrentScreen();
		this.state = World.GetCurrentScreenBase().GetState();
	}

	internal EScreenID screenId;

	internal object state;
}
