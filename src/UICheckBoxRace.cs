/*
 * A toggle for NGUI widgets that tracks a checked state, tints a background sprite, and keeps
 * boxes that share a radio root mutually exclusive. A click flips isChecked, and its setter passes
 * the change to Set. Set unchecks sibling boxes, tweens the background color, notifies
 * eventReceiver through SendMessage and plays an optional animation. Until Start runs, Set only
 * records the state and colors the background, without sending events. Start then applies
 * startsChecked without sending messages.
 */
using UnityEngine;
using AnimationOrTween;

/// <summary>
/// Attaching this script to an object adds interaction capabilities to UI widgets.
/// </summary>

[AddComponentMenu("NGUI/Interaction/UICheckBoxRace")]
public class UICheckBoxRace : MonoBehaviour
{
	/// <summary>
	/// Assigned just before the functionName message is sent, so a receiver can read which box
	/// fired it; it is not cleared afterwards.
	/// </summary>
	static public UICheckBoxRace current;
	public UISprite m_Face;
	public UISprite m_Background;
	
	public Color m_Normal = Color.white;
	public Color m_Checked = Color.white;
	
	
	public Animation checkAnimation;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public string functionNameCustom = "OnActivate";
	public bool startsChecked = true;
	public Transform radioButtonRoot;

	public bool isChecked
	{    
		get 
		{ 
		   	return mChecked;
		}
    	set 
		{
			// Once started, a request to uncheck a box that has a radio root is ignored unless
			// optionCanBeNone is set. Checking always passes through.
			if(value == true || radioButtonRoot == null || optionCanBeNone || !mStarted )
           		 Set( value ); 
		}     
	}
	
	public bool optionCanBeNone = false;

	public int Index = 0;

	// Deprecated functionality
	[SerializeField][HideInInspector] bool option = false;

	#region PRIVATE FIELDS
	bool mChecked = false;
	bool mStarted = false;
	Transform mTrans;
	#endregion
	
	void Awake ()
	{
		mTrans = transform;

		// When the serialized option flag is set, it is turned off and the parent transform
		// becomes the radio root, unless a root was already assigned.
		if (option)
		{
			option = false;
			if (radioButtonRoot == null)
				radioButtonRoot = mTrans.parent;
		}
	}

	void Start ()
	{
		if (eventReceiver == null)
			eventReceiver = gameObject;

		// mStarted is set to true before Set runs, so Set takes its started branch, and that
		// branch only acts when the state differs. Seeding the opposite value forces that branch.
		// For example, startsChecked true gives mChecked false, then Set(true, false) unchecks
		// siblings, tweens the color and plays the animation without sending a message.
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked, false);
	}

	void OnClick () {
        if ( enabled )
            isChecked = !isChecked;
	}
    
    /// <summary>
    /// Calls Set directly, so unlike the isChecked setter this can uncheck a box that has a radio
    /// root even when optionCanBeNone is false.
    /// </summary>
    public void SetChecked(bool value)
    {
        if(isChecked != value)
            Set(value);
    }
    
    /// <summary>
    /// After Start, this also sends the change message if the state differs. Before Start, Set
    /// overwrites startsChecked with the same value anyway.
    /// </summary>
    public void SetCheckDefault(bool value)
    {
        startsChecked = value;
        Set(value);
    }

	public void SetChecked(bool value, bool sendMessage)
    {
        if(isChecked != value)
            Set(value, sendMessage);
    }
    
	void Set (bool state, bool sendMessage = true)
	{
        if(!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            if(m_Background != null)
                m_Background.color = state ? m_Checked : m_Normal;
        }
        else if (mChecked != state)
        {
            if (radioButtonRoot != null && state)
            {
                // The true argument includes inactive children. Each other box with the same root
                // is unchecked with Set(false, false). That call cannot recurse, because the
                // sibling search only runs when checking.
                UICheckBoxRace[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckBoxRace>(true);
                foreach (UICheckBoxRace cb in cbs)
                {
                    if (cb != this && cb.radioButtonRoot == radioButtonRoot)
                        cb.Set( false, false);
                }
            }
            
            mChecked = state;
            if(m_Background != null)
            {
                Color color = mChecked ? m_Checked : m_Normal;
                TweenColor.Begin(m_Background.gameObject, 0.01f, color);
            }
            
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && sendMessage)
			{
				current = this;
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			}

            // The custom message fires only when functionName is empty, and it passes the box
            // itself instead of the bool.
            if (eventReceiver != null && !string.IsNullOrEmpty(functionNameCustom) && string.IsNullOrEmpty(functionName) && sendMessage)
                eventReceiver.SendMessage(functionNameCustom, this, SendMessageOptions.DontRequireReceiver);
            
			if (checkAnimation != null) ActiveAnimation.Play(checkAnimation, state ? Direction.Forward : Direction.Reverse);
		}
	}
}
