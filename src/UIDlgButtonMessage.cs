/*
 * Forwards NGUI input events according to the chosen trigger. The m_Click delegate runs first on
 * every send, even when no functionName is set. The message named by functionName is then sent
 * with m_Btn to target, or to each transform under it.
 */
using UnityEngine;
using System;

/// <summary>
/// 按钮消息
/// </summary>

[AddComponentMenu("NGUI/Interaction/Dlg Button Message")]
public class UIDlgButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;
    public Trigger trigger;
    public bool includeChildren = false;
    public EButton m_Btn;

    bool mStarted = false;
    bool mHighlighted = false;
    
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick,
    }
    public EventHandler m_Click;

    void Start () { mStarted = true; }

    /// <summary>
    /// If the object was disabled while highlighted, re-enabling it re-checks hover so that a
    /// pending mouse-over or mouse-out trigger can fire.
    /// </summary>
    void OnEnable ()
    {
        if (mStarted && mHighlighted)
        {
            OnHover(UICamera.IsHighlighted(gameObject));
        }
    }

    void OnHover (bool isOver)
    {
        if (enabled)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
                Send();
            // mHighlighted only changes while the component is enabled.
            mHighlighted = isOver;
        }
    }

    void OnPress (bool isPressed)
    {
        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
                Send();
        }
    }

    void OnClick ()
    {
        if (enabled && trigger == Trigger.OnClick)
            Send();
    }
    
    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick)
            Send();
    }
	
    
	void Send ()
	{
		if (m_Click != null) 
		{
			// Passes this component as the sender and null as the event arguments.
			m_Click(this, null);
		}

		if (string.IsNullOrEmpty(functionName)) return;
		// A missing target falls back to this object, and that choice is stored for later sends.
		if (target == null) target = gameObject;

        if (includeChildren)
        {
            // The result includes the target itself, and with no argument inactive children are
            // skipped.
            Transform[] transforms = target.GetComponentsInChildren<Transform>();
            for (int i = 0, imax = transforms.Length; i < imax; ++i)
            {
                Transform t = transforms[i];
                t.gameObject.SendMessage(functionName, m_Btn, SendMessageOptions.DontRequireReceiver);
            }
        }
		else 
		{
			target.SendMessage(functionName, m_Btn, SendMessageOptions.DontRequireReceiver);
		}
	}
}
