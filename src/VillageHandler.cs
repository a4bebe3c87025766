/// <summary>
/// Scene handler whose Start override is empty, so the base class Start is never called.
/// </summary>
public class VillageHandler : SceneHandler
{
	public VillageHandler()
	{
	}

	protected override void Start()
	{
	}

	private void Update()
	{
	}
}
