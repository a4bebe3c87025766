using UnityEngine;

/// <summary>
/// The intro view. Once shown it clears the intro spinner; Escape skips it and, while Use is set,
/// hands over to hero creation.
/// </summary>
public class IntroHandler : MonoBehaviour
{
	internal static bool Use = false;

	private void Start()
	{
		World.Instance.m_SpinnerHandler.SetState("intro", false);
	}

	private void Update()
	{
		if (Use && Input.GetKeyUp(KeyCode.Escape))
		{
			World.AssignScreenSimple(EScreenID.craft_hero);
		}
	}

	/// <summary>
	/// Stops the intro where it is; the view stays until the screen removes it.
	/// </summary>
	internal void Sleep()
	{
		enabled = false;
	}
}
