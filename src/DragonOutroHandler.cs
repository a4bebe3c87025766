/*
 * Shows the dragon fight's victory or defeat picture and plays its music and effect for a few
 * seconds. Init must run before Start, which reads the outcome that Init chose. Update counts time
 * down to zero and then destroys the object. OnDestroy clears the static OutroActive flag that
 * Awake set and restores the current screen's music.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonOutroHandler : MonoBehaviour
{
	[SerializeField] private UITexture m_Texture;

	private string win = "dr_outro_win";
	private string lose = "dr_outro_lose";
	private bool isWin;
	private string textureName = string.Empty;
	internal static bool OutroActive;
	public float time = 4.0f;

	private void Awake()
    {
        OutroActive = true;
	}

    private void Update()
    {
		time -= Time.deltaTime;

		if (time <= 0.0f)
			Destroy(gameObject);
    }


    private void Start()
    {
        m_Texture.TextureName = textureName;
		if (isWin)
		{
			World.PlayMusic("cut_sfx_dragon_victory", false, false, true);
			World.PlayFx("mg_dragon_victory");
		}
		else
		{
			World.PlayMusic("cut_sfx_dragon_defeat", false, false, true);
			World.PlayFx("mg_dragon_defeat");
		}
	}

    internal void Init(bool _win)
    {
        isWin = _win;
		textureName = _win ? win : lose;
	}


    private void OnDestroy()
    {
        OutroActive = false;
		World.PlayMusic(BaseScreenHandler.GetMusicName(World.GetCurrentScreen()), true, false, true);
	}
}
