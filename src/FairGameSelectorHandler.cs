/*
 * Runs the minigame picker, where a draggable panel pages between game items. Ending a drag on an
 * edge page snaps the panel to another page, so the list loops. currScrId tracks the shown page
 * and is passed on to whichever game screen is opened.
 */
using System.Collections;
using UnityEngine;

public class FairGameSelectorHandler : BaseScreenHandler
{
    public UIDraggablePanel dragPanel;
    public UIGrid gridGames;

    public Transform gameItemBlank;

    /// <summary>
    /// Page shown; -2 until the first drag ends, and restored into the panel on Start.
    /// </summary>
    public int currScrId = -2;

    public int leftStopIndex = 0;
    public int leftJampIndex = 0;
    public Vector3 leftJampPosition;

    public int rightStopIndex = 0;
    public int rightJampIndex = 0;
    public Vector3 rightJampPosition;

    protected override void Start()
    {
        base.Start();
        dragPanel.SetCurrentScreenMomentum(currScrId);
        World.ToggleTransition(false);
    }
    private void OnDragGames(string dragState)
    {
        // Direction defaults to left and becomes right only when the page index fell.
        bool left = true;
        if (dragState == "end")
        {
            if (currScrId > dragPanel.CurrentScreen)
            {
                left = false;
            }
            currScrId = dragPanel.CurrentScreen;
            // Landing on the left stop while moving left moves the panel to the jump page's
            // position; the clip x is set to the negative of that position so the clipped view
            // follows the move.
            if (currScrId == leftStopIndex && left)
            {
                currScrId = leftJampIndex;
                dragPanel.CurrentScreen = currScrId;
                dragPanel.transform.localPosition = leftJampPosition;
                Vector4 pr = dragPanel.GetComponent<UIPanel>().clipRange;
                pr.x = -leftJampPosition.x;
                dragPanel.GetComponent<UIPanel>().clipRange = pr;
            }

            if (currScrId == rightStopIndex && !left)
            {
                currScrId = rightJampIndex;
                dragPanel.CurrentScreen = currScrId;
                dragPanel.transform.localPosition = rightJampPosition;
                Vector4 pr = dragPanel.GetComponent<UIPanel>().clipRange;
                pr.x = -rightJampPosition.x;
                dragPanel.GetComponent<UIPanel>().clipRange = pr;
            }
        }   
    }

    private void OnShellClick()
    {
        // The shell game needs luck of 6 or more.
        if (World.UserFortuneInfo().Lucky < 6)
        {
            return;
        }
        ScreenState bs = new ScreenState { state = currScrId };
        World.GoToScreenWithData(EScreenID.game_shell, bs);
    }

    private void OnFortuneClick()
    {
        ScreenState bs = new ScreenState { state = currScrId };
        World.GoToScreenWithData(EScreenID.game_fortune, bs);
    }

    private void OnArcheryClick()
    {
        ScreenState bs = new ScreenState { state = currScrId };
        World.GoToScreenWithData(EScreenID.game_bow, bs);
    }

    private void OnNextClick()
    {
        // Only works with debug logging on in a test environment, and only after at least one
        // kill.
        if (!World.UseDebugLog)
        {
            return;
        }
        if(!World.IsTestEnvironment)
        {
            return;
        }
        if (World.UserFortuneInfo().Kills < 1)
        {
            WrapWndParams wp2 = new WrapWndParams(S.FAIR_MG_NOT_OPENED_TEXT);
            wp2.Message = Locale.GetText(S.FAIR_MG_NOT_OPENED_CAPTION);
            wp2.Caption = Locale.GetText(S.FAIR_MG_NOT_OPENED_TEXT);
            wp2.IconName = "ib_fairgirl";
            wp2.Buttons = new ArrayList() { EButton.Back };
            Dlg.ShowDialogWindowNGUI(wp2);
            return;
        }
        ScreenState bs = new ScreenState { state = currScrId };
        World.GoToScreenWithData(EScreenID.game_bow, bs);
    }
}
