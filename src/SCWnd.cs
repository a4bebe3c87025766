/*
 * Shows GUI tooltips after a hover delay: OnGUI notices a new nonempty GUI.tooltip and starts a
 * one-second countdown. UpdateToolTip must be called each frame to run that countdown down to
 * zero, and only then does OnGUI draw the label beside the cursor.
 */
using System;
using UnityEngine;
using GUIJalrizo;

[System.Serializable]
abstract class SCWnd
{
    #region ToolTip
    private string LastToolTip;
    private float m_time_start_tooltip;
    private float m_elasped_time_start_tooltip;
    private bool m_bToolTipShow;
    #endregion

    public SCWnd()
    {
        LastToolTip = string.Empty;
        m_time_start_tooltip = 1f;
    }

    internal virtual void OnGUI()
    {
        if (GUI.tooltip != String.Empty && GUI.tooltip != LastToolTip)
        {
            m_bToolTipShow = true;
            m_elasped_time_start_tooltip = m_time_start_tooltip;
            LastToolTip = GUI.tooltip;
        }

        // The exact comparison with zero works because UpdateToolTip clamps the countdown to 0.
        if (m_bToolTipShow && m_elasped_time_start_tooltip == 0)
        {
            int x = (int)Input.mousePosition.x;
            int y = Screen.height - (int)Input.mousePosition.y;

            int offset = 20;
            // Unity mouse y counts from the bottom and GUI y from the top. With height 600 and
            // mouse y 5, y is 595; 615 reaches the edge, so the label is drawn at 575.
            if ((y + offset) >= Screen.height)
            {
                offset *= -1;
            }
            y += offset;

            GUI.Label(new Rect(x, y, 100, 100), GUI.tooltip);
        }
    }

    public void UpdateToolTip()
    {
        if (m_elasped_time_start_tooltip > 0)
        {
            m_elasped_time_start_tooltip -= Time.deltaTime;
            if (m_elasped_time_start_tooltip < 0)
            {
                m_elasped_time_start_tooltip = 0;
            }
        }
    }

    internal abstract void Init(EventArgs obj);
    internal abstract void Update();
    internal abstract Rect GetWindowRect();
}
