/*
 * Runs the lobby cave screen. On start it plays the cave filter sound and turns the screen
 * transition off. NGUI press and release callbacks show and hide the UITexture on the touched
 * object, and click callbacks route to the tower defence, alchemy room or shroomsmine screens.
 * Alchemy and mining are gated by character level: below the limit a dialog is shown and the
 * screen stays put. For mining, a running shrooms_cave_timer goes straight to the mine, otherwise
 * the mining dialog prefab opens.
 */
using UnityEngine;
///////////////////////////////////////////////////////////////
///// Lobby caves handler
///////////////////////////////////////////////////////////////
public class CaveHandler : BaseScreenHandler
{
    /// <summary>
    /// Levels strictly below these block entry, so level 5 passes mining while level 6 still fails
    /// alchemy.
    /// </summary>
    private const int minMiningLvl = 5;
    private const int minAlchemyLvl = 7;

    ///////////////////////////////////////////////////////////////////////////
    // MonoBehaviour methods
    //

    protected override void Start()
    {
        base.Start();
        // filter
        World.PlayFx2("loc_sfx_cave_filter");	
		World.ToggleTransition(false);
    }

    private void Update()
    {
    }

    ///////////////////////////////////////////////////////////////////////////
    // OnNGUI callbackls
    //

    private void OnTowerDefence()
    {
        World.GoToScreenWithData(EScreenID.tower_defence, new ScreenState());
    }

    /// <summary>
    /// Shows the pressed object's UITexture; OnReleaseAlchemy hides it again, and a null object is
    /// ignored.
    /// </summary>
    private void OnAlchemy(GameObject go)
    {
        if (go != null)
        {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = true;
        }
    }

    private void OnMiningSelect(GameObject go)
    {
        if (go != null)
        {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = true;
        }
    }

    /// <summary>
    /// The level check runs before the timer check here, so a low-level character gets dialog 132
    /// even with the timer running; with no timer nothing else happens.
    /// </summary>
    private void OnMining(GameObject go)
    {
        if (go != null)
        {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = true;
        }

        if (World.Instance.Character.GetLevel() < minMiningLvl)
        {
            Dlg.ShowDialogWindowNGUI(132);
            return;
        }

        if (World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.shrooms_cave_timer))
            World.GoToScreenWithData(EScreenID.shroomsmine, new ScreenState());
    }

    private void OnReleaseAlchemy(GameObject go)
    {
        if (go != null)
        {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = false;
        }
    }

    private void OnReleaseMining(GameObject go)
    {
        if (go != null)
        {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = false;
        }
    }

    private void OnClickAlchemy(GameObject go1)
    {
        if (World.Instance.Character.GetLevel() < minAlchemyLvl)
        {
            Dlg.ShowDialogWindowNGUI(202);
            return;
        }

        World.GoToScreenWithData(EScreenID.alchemy_room, new ScreenState());
    }

    private void OnClickMining(GameObject go1)
    {
        GoToMineClick();
    }

    internal void GoToMineClick()
    {
        // A running timer opens the mine at any level, skipping the level check entirely.
        if (World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.shrooms_cave_timer))
            World.GoToScreenWithData(EScreenID.shroomsmine, new ScreenState());
        else if (!World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.shrooms_cave_timer))
        {
            if (World.Instance.Character.GetLevel() < minMiningLvl)
            {
                Dlg.ShowDialogWindowNGUI(132);
                return;
            }
            // Reached only with no timer running and a level of at least minMiningLvl.
            World.CreateDialogSnapped("GUIInterface/GUIMiningDlg", "dlg", true, true);
        }
    }
	
}
