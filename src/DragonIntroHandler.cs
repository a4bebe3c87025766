/*
 * Plays a 17 second dragon cutscene. Four curves sampled by elapsed time drive the texture strip
 * offset, the picture number that triggers each sound, and the alpha of all frames. Awake raises
 * the static active flags. OnDestroy runs on timeout, Escape or skip, and either clears the map
 * flag or opens a dialog whose Callback chooses between the dragon screen and returning.
 */
using UnityEngine;

public class DragonIntroHandler : MonoBehaviour {
    public static bool isActive = false;
	// Use this for initialization
	void Start () {
        transform.localPosition = new Vector3(0f, 0f,-150f);
        // Every object tagged audio is destroyed before the cutscene track starts.
        GameObject[] backgroundTikendear = GameObject.FindGameObjectsWithTag("audio");
        for (int l = 0; l < backgroundTikendear.Length; l++)
        {
            GameObject.Destroy(backgroundTikendear[l]);
        }
        World.PlayMusicAtVolume("track_dragon_attack_cutscene", false, false, false, 1f);
	}
    void OnSkipClick(int p)
    {
            // Removes the cutscene track by object name and restarts the regular music; destroying
            // this object then runs OnDestroy.
            GameObject g = GameObject.Find("Audio: track_dragon_attack_cutscene");
            if (g != null)
            {
                GameObject.Destroy(g);
            }
            BaseScreenHandler.InitMusic();
            Destroy(gameObject);
    }

    void Awake()
    {
        DragonMapHandler.IsInstanceActive = true;
        isActive = true;
        defaultPos = Textures.localPosition;
        // After a two-second hold per picture, the strip shifts within one second: x reaches -800
        // at 3 s, y -480 at 6 s, x returns to 0 at 9 s and y reaches -960 at 12 s.
        xPos = new AnimationCurve(
            new Keyframe(0.0f, 0.0f),
            new Keyframe(2.0f, 0.0f),
            new Keyframe(3.0f, -800.0f),
            new Keyframe(5.0f, -800.0f),
            new Keyframe(6.0f, -800.0f),
            new Keyframe(8.0f, -800f),
            new Keyframe(9.0f, 0.0f),
            new Keyframe(11.0f, 0.0f),
            new Keyframe(12.0f, 0.0f),
            new Keyframe(17f,0f)
            );
        yPos = new AnimationCurve(
            new Keyframe(0.0f, 0.0f),
            new Keyframe(2.0f, 0.0f),
            new Keyframe(3.0f, 0.0f),
            new Keyframe(5.0f, 0.0f),
            new Keyframe(6.0f, -480.0f),
            new Keyframe(8.0f, -480.0f),
            new Keyframe(9.0f, -480f),
            new Keyframe(11.0f, -480f),
            new Keyframe(12.0f, -960f),
            new Keyframe(17f,-960f));
        // The picture number climbs from 1 to 5; Update truncates it to int and plays a sound
        // whenever that changes.
        pics = new AnimationCurve(
            new Keyframe(0f, 1),
            new Keyframe(2f, 1),
            new Keyframe(3f, 2),
            new Keyframe(5f, 2),
            new Keyframe(6f, 3),
            new Keyframe(8f, 3),
            new Keyframe(9f, 4),
            new Keyframe(11f,4),
            new Keyframe(12f, 5),
            new Keyframe(17f,5)
            );
        // Frame alpha dips to 0.5 around each picture change and returns to 1.
        alfakatun = new AnimationCurve(
               new Keyframe(0f, 1),
               new Keyframe(1f, 0.5f),
               new Keyframe(2f, 0.5f),
               new Keyframe(3f, 1),

               new Keyframe(5f, 1),
               new Keyframe(6f, 0.5f),
               new Keyframe(8f, 1),
               new Keyframe(9f, 0.5f),
               new Keyframe(11f, 1),
               new Keyframe(12f, 0.5f),
               new Keyframe(17f,1)
               );
    }
    AnimationCurve xPos;
    AnimationCurve yPos;
    AnimationCurve alfakatun;
    AnimationCurve pics;
    void Update()
    {
        time += Time.deltaTime;
        defaultPos.x = xPos.Evaluate(time);
        defaultPos.y = yPos.Evaluate(time);
        int currpic = (int)pics.Evaluate(time);
        // playsound starts at 0, so the first frame plays sound 1.
        if (currpic != playsound)
        {
            playsound = currpic;
            PlaySound(playsound);
        }

        Textures.localPosition = defaultPos;
        float alfaka = alfakatun.Evaluate(time);
        for(int i = 0;i<frames.Length;i++)
            frames[i].alpha = alfaka;
        // Destruction after 17 s runs OnDestroy, as Escape does through OnSkipClick.
        if (time > 17f) Destroy(this.gameObject);
        if (Input.GetKeyUp(KeyCode.Escape))
            OnSkipClick(0);

    }
    private void PlaySound(int snd)
    {
        if (snd == 0) return;
        string pl = string.Empty;
        switch (snd)
        {
            case 1:
                pl = "cut_sfx_dragon_1";
                break;
            case 2:
                pl = "cut_sfx_dragon_2";
                break;
            case 3:
                pl = "cut_sfx_dragon_3";
                break;
            case 4:
                pl = "cut_sfx_dragon_4";
                break;
            case 5:
                pl = "cut_sfx_dragon_5";
                break;
        }
        // Sounds 2 and 4 use the PlayFx overload with two extra arguments of 1; the others use the
        // single-argument call.
        if(snd == 2 || snd == 4) World.PlayFx(pl, 1f, 1f);
        else
            World.PlayFx(pl);
    }
    public UITexture[] frames;
    float time = 0;
    Vector3 defaultPos = Vector3.zero;
    int playsound = 0;
    public Transform Textures;
    private void OnDestroy()
    {
        // With enough map health, a dialog with a DragonTimerChecker attached is shown, and
        // IsInstanceActive stays set until Callback runs. Otherwise the flag clears at once.
        if (DragonMapHandler.HasMinimumHealth())
        {
            GameObject l = Dlg.ShowDialogWindowNGUI(247, new ButtonResultHandler(Callback));
            l.AddComponent<DragonTimerChecker>();
        }
        else
        {
            DragonMapHandler.IsInstanceActive = false;
        }
        
        isActive = false;
    }

    static bool Callback(object prm, EButton bt)
    {
        // Choosing to fight clears the flag if the dragon timer is below its threshold; otherwise
        // it opens the dragon game screen with the flag still set. Any other button restores music
        // and clears the flag. The result is true in every case.
        if (bt == EButton.FightDragon)
        {
            if (World.IsDragonTimerBelowThreshold())
            {
                DragonMapHandler.IsInstanceActive = false;
                return true;
            }
            World.GoToScreenWithData(EScreenID.game_dragon, new ScreenState());
        }
        else
        {
            BaseScreenHandler.InitMusic();
            DragonMapHandler.IsInstanceActive = false;
        }
        return true;
    }
}
