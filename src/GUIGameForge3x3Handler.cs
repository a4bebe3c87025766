using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The forge merge game on a 3x3 board (ore). Its recipes come from the three resource icons of the
/// view: three of the first forge into the second, three of the second into the third.
/// </summary>
public class GUIGameForge3x3Handler : GUIGameForgeHandler
{
	public string mergeSound = "sfx_synthesize";

	/// <summary>
	/// How many of each resource (Res1-3) the game gives, and what one costs in experience.
	/// </summary>
	public int[] resCount = new int[3];
	public int[] resCost = new int[3];

	public override EForgeGame forgeGame
	{
		get
		{
			return EForgeGame.game3x3;
		}
	}

	protected virtual void Awake()
	{
		gameSize = new Vector2(3f, 3f);
		string[] chain = new string[] { spriteRes1.spriteName, spriteRes2.spriteName, spriteRes3.spriteName };
		Res1Count = resCount[0];
		Res2Count = resCount[1];
		Res3Count = resCount[2];
		Res1Cost = resCost[0];
		Res2Cost = resCost[1];
		Res3Cost = resCost[2];
		forgeRecipes = new Dictionary<string, ForgeRecipe>();
		for (int i = 0; i + 1 < chain.Length; i++)
		{
			forgeRecipes[chain[i]] = new ForgeRecipe(chain[i], 3, chain[i + 1], mergeSound);
		}
	}
}
