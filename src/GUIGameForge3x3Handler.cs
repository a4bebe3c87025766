using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The forge merge game on a 3x3 board (ore). Its recipes come from the three resource icons of the
/// view: three of the first forge into the second, three of the second into the third.
/// </summary>
public class GUIGameForge3x3Handler : GUIGameForgeHandler
{
	public string mergeSound = "sfx_synthesize";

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
		forgeRecipes = new Dictionary<string, ForgeRecipe>();
		for (int i = 0; i + 1 < chain.Length; i++)
		{
			forgeRecipes[chain[i]] = new ForgeRecipe(chain[i], 3, chain[i + 1], mergeSound);
		}
	}
}
