/*
 * Shows a balloon tooltip that fades in and out. UpdateTooltip sets the text, moves the corner to
 * one of three anchor points by alignment, sets up the button, fades the controls in and arms a
 * 2-second countdown through ContinueShow. Update counts the wait down and then calls OnWaitDone
 * once, which fades everything out. Start hides the label and begins faded out.
 */
using System;
using UnityEngine;

public class DragonToolTipHandler : MonoBehaviour
{
    [SerializeField] private Transform m_Point0;
    [SerializeField] private Transform m_Point1;
    [SerializeField] private Transform m_Point2;
    [SerializeField] private UISlicedSprite m_Corner;
	[SerializeField] private UILabel m_Label;
	[SerializeField] private UIButtonMessageParam m_Button;
	[SerializeField] private Transform[] m_FadeControls;
	
	private bool has_tween = false;
	private EventHandler tween_finish_eh;
	private float tween_wait;

	void Start()
	{
		m_Label.gameObject.SetActiveRecursively(false);
		FadeOut();
	}

	/// <summary>
	/// Same as FadeOut, but the fade takes 0.5 s instead of 1 s.
	/// </summary>
	private void Closetoolip()
	{
		if (this == null || gameObject == null)
			return;

		m_Button.gameObject.SetActiveRecursively(false);
		m_Label.text = string.Empty;

		for (int i = 0; i < m_FadeControls.Length; ++i)
		{
			if (m_FadeControls[i] != null)
			{
				UIWidget widget = m_FadeControls[i].GetComponent<UIWidget>();
				Color c = widget.color;
				c.a = 0;
				widget.enabled = false;
				TweenColor tween = TweenColor.Begin(m_FadeControls[i].gameObject, 0.5f, c);
			}
		}
	}

	private void FadeOut()
	{
		if (this == null || gameObject == null)
			return;

		m_Button.gameObject.SetActiveRecursively(false);
		m_Label.text = string.Empty;

		for (int i = 0; i < m_FadeControls.Length; ++i)
		{
			if (m_FadeControls[i] != null)
			{
				UIWidget widget = m_FadeControls[i].GetComponent<UIWidget>();
				Color c = widget.color;
				c.a = 0;
				// FadeIn turns the widgets back on.
				widget.enabled = false;
				TweenColor tween = TweenColor.Begin(m_FadeControls[i].gameObject, 1.0f, c);
			}
		}
	}

	private void FadeIn()
	{
		m_Label.gameObject.SetActiveRecursively(true);
		for (int i = 0; i < m_FadeControls.Length; ++i)
		{
			if (m_FadeControls[i] != null)
			{
				UIWidget widget = m_FadeControls[i].GetComponent<UIWidget>();
				widget.enabled = true;
				TweenColor tween = TweenColor.Begin(m_FadeControls[i].gameObject, 1.0f, Color.white);
			}
		}
	}

	/// <summary>
	/// A value of 0 enables the button; any other value disables and locks it.
	/// </summary>
	private void ButtonBlock(int block)
	{
		UIButtonColored button = m_Button.GetComponent<UIButtonColored>();
		button.IsEnable = block == 0;
		button.IsLockDisable = !button.IsEnable;
	}

	private void UpdateTooltip(BalloonButtonInfo dt)
	{
		m_Label.text = dt.m_text;
        switch (dt.m_Align)
        {
            case BallonCorner.ECornerAlign.left:
                m_Corner.transform.localPosition = m_Point0.transform.localPosition;
                break;
            case BallonCorner.ECornerAlign.centr:
                m_Corner.transform.localPosition = m_Point1.transform.localPosition;
                break;
            case BallonCorner.ECornerAlign.right:
                m_Corner.transform.localPosition = m_Point2.transform.localPosition;
                break;
        }

		m_Button.m_Parametr = dt.id;
		m_Button.gameObject.SetActiveRecursively(dt.m_ShowBuyBtn);
		if (dt.m_DisableBtn)
			ButtonBlock(dt.id); else ButtonBlock(0);
		ContinueShow(2);
		FadeIn();
	}

	void Update()
	{
		// A wait of exactly 0 means idle. Once the countdown goes below zero it resets to 0, and
		// the handler fires once and is cleared.
		if (tween_wait < 0.0f)
		{
			tween_wait = 0;
			if (tween_finish_eh != null)
			{
				tween_finish_eh(null, null);
				tween_finish_eh = null;
			}
		} else if (tween_wait > 0.0f)
        {
			tween_wait-=Time.deltaTime;
        }
	}

	/// <summary>
	/// Calling this again restarts the countdown and replaces the pending handler.
	/// </summary>
	private void ContinueShow(int tm)
	{
		tween_finish_eh = new EventHandler(OnWaitDone);
		tween_wait = tm;
	}

	private void OnWaitDone(object o, EventArgs wd)
	{
		FadeOut();
		has_tween = false;
	}
}
