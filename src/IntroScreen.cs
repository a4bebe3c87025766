/*
 * Plays the intro. Init fixes the 2D camera at 800x480, raises the frame rate to 60, turns on the
 * intro spinner, music and effects, and creates the intro dialog once through InitView. Sleep puts
 * the handler to sleep and resets m_State to 1 but keeps the dialog. OnDestroy removes added
 * resources, sets the frame rate back to 30 and destroys the dialog immediately.
 */
using UnityEngine;

internal partial class IntroScreen : ScreenBase
{
    internal const int IntroVersion = 23;
    private IntroHandler m_IntroHandler;
    private int m_State;
    private bool m_bUseIntroHandler;
    private int m_ActiveScreen;

    public IntroScreen()
    {
        this.m_State = 1;
        this.m_bUseIntroHandler = true;
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.intro;
        }
    }

    internal override bool IsUseTransition
    {
        get
        {
            return false;
        }
    }

    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    protected override bool IsContainsBackBtn()
    {
        return false;
    }

    protected override bool IsContainsHelpBtn()
    {
        return false;
    }

    internal override void Sleep()
    {
        base.Sleep();
        this.m_State = 1;
        if (this.m_IntroHandler != null)
        {
            this.m_IntroHandler.Sleep();
        }
    }

    /// <summary>
    /// Shows the intro view, or keeps the one already shown.
    /// </summary>
    private void InitView()
    {
        if (this.m_IntroHandler == null)
        {
            this.m_IntroHandler = World.CreateDialog("GUIInterface/GUIIntro", ScreenOptions.GetDefault(), false).GetComponent<IntroHandler>();
        }
    }

    internal override void WakeUp()
    {
    }

    protected override void OnDestroy()
    {
        ResourceHandler.RemoveAllAdded(null);
        // Undoes the 60 fps set in Init.
        Application.targetFrameRate = 30;
        if (this.m_IntroHandler != null)
        {
            this.m_IntroHandler.Sleep();
            // DestroyImmediate removes the object at once rather than at the end of the frame.
            Object.DestroyImmediate(this.m_IntroHandler.gameObject);
        }
        this.m_IntroHandler = null;
    }

    internal override void Init(object state)
    {
        // Camera.main must carry a Camera2D component for the size settings below.
        Camera2D component = Camera.main.GetComponent<Camera2D>();
        component.screenWidth = 800;
        component.screenHeight = 480;
        Application.targetFrameRate = 60;
        IntroHandler.Use = true;
        World.Instance.m_SpinnerHandler.SetState("intro", true);
        this.m_bUseIntroHandler = true;
        this.m_State = 1;
        World.SetMusicEnabled(true);
        World.SetSfxEnabled(true);
        this.InitView();
    }
}
