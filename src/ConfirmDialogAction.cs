/*
 * Tutorial step that dims the screen and waits: Init hooks the static dialog-change event, lowers
 * the current window's front flag, builds the shadow texture and may redirect a named click to
 * this step. Either that click or a dialog change sets m_Stop through ResetLocks, and Stop undoes
 * the hook and the flag and then notifies.
 */
using System;
using UnityEngine;

partial class ConfirmDialogAction : TBaseAction
{
    private Texture2D texture;

    public ConfirmDialogAction()
        : base()
    {

    }

    protected override void Init(ElementTutorial et)
    {
        // Stop removes this handler; because the event is static, it would otherwise keep this
        // action alive and reacting.
        ScreenBase.m_ShowsDlgChanged += OnShowsDlgChanged;

        World.GetCurrentScreenBase().m_WndFront = false;
        BringToFront(et);

        Rect RectWindow = new Rect();
        //сделаем текстуру одинакового размера как box
        texture = new Texture2D
            ((int)World.BaseWindowRect.width, (int)World.BaseWindowRect.height, TextureFormat.ARGB32, false);
        texture.name = "TConfirmAction";
        //заполняем текстуру цветом
        Color c = new Color(0f, 0f, 0f, 0f);
        // Pixels outside RectWindow take the shadow alpha and those inside stay transparent; y is
        // flipped against Screen.height for the test.
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = 0; x < texture.width; x++)
            {
                if (!RectWindow.Contains(new Vector2(x, Screen.height - y)))
                {
                    c.a = ALPHA_SHADOW;
                }
                else
                {
                    c.a = 0.0f;
                }

                texture.SetPixel(x, y, c);
            }
        }
        // Apply uploads the SetPixel changes to the texture.
        texture.Apply();

        // Without a wait event no click is redirected, leaving the dialog change to end the step
        // here.
        if (m_et.WaitEvent != string.Empty)
        {
            CallbackArgs step = new CallbackArgs();
            step.ClickSender = null;
            step.ClickArgs = null;

            //подменим события, и будем ждать
            CallbackWrap clbwrp =
                World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
            clbwrp.Handler =
                new GUIJalrizo.ElementBase.ClickEventDelegate(OnStopStepTutorEx);
            clbwrp.CallbackState = step;
        }

        StartDone();
    }
    
    private void OnStopStepTutorEx(object sender, EventArgs e)
    {
        ResetLocks();
    }
    
    protected override void Stop()
    {
        ScreenBase.m_ShowsDlgChanged -= OnShowsDlgChanged;

        World.GetCurrentScreenBase().m_WndFront = true;
        Notify(null, null);
    }
    internal override void ResetLocks()
    {
        m_Stop = true;
    }

    /// <summary>
    /// Showing or hiding the screen's dialogs ends the step.
    /// </summary>
    private void OnShowsDlgChanged(object sender, EventArgs e)
    {
        ResetLocks();
    }
}
