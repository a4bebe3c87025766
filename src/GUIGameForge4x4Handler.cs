using UnityEngine;

/// <summary>
/// The forge merge game on a 4x4 board (metal), with the recipes of the 3x3 game.
/// </summary>
public class GUIGameForge4x4Handler : GUIGameForge3x3Handler
{
	public override EForgeGame forgeGame
	{
		get
		{
			return EForgeGame.game4x4;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		gameSize = new Vector2(4f, 4f);
	}
}
