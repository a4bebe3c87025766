using UnityEngine;

/// <summary>
/// Turns the object into a pressable checkbox.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Checkbox 2 UITexture")]
public class UICheckBoxTwoUITextures : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
	}

	public Trigger trigger = Trigger.OnClick;

	static public UICheckBoxTwoUITextures current;

	public UITexture normalSprite;
	public UITexture checkSprite;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public bool startsChecked = true;
	public Transform radioButtonRoot;

	[HideInInspector][SerializeField] bool option = false;

	bool mChecked = false;
	bool mStarted = false;

	Transform mTrans;

	public bool isChecked { get { return mChecked; } set { Set(value, true); } }

	void Awake ()
	{
		mTrans = transform;

		if (normalSprite != null) normalSprite.gameObject.active = !startsChecked;
		if (checkSprite != null) checkSprite.gameObject.active = startsChecked;

		if (option)
		{
			option = false;
			if (radioButtonRoot == null) radioButtonRoot = mTrans.parent;
		}
	}

	void Start ()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked, false);
	}

	void OnClick () { if (enabled && trigger == Trigger.OnClick) isChecked = true; }

	void OnPress (bool isPressed)
	{
		if (enabled && isPressed && trigger == Trigger.OnPress)
			isChecked = !isChecked;
	}

	public int ID;
	public void SetChecked (bool value) {if (isChecked != value) Set(value, false);}
	
	public void SetEnable (bool _enable){
		transform.collider.isTrigger = !_enable;
	}
	
	public void SetChecked (bool value, bool sendMessage) { if (isChecked != value) Set(value, sendMessage); }

	void Set (bool state, bool sendMessage)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (normalSprite != null)
				normalSprite.gameObject.active = !state;
			if (checkSprite != null) 
				checkSprite.gameObject.active = state;
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				UICheckBoxTwoUITextures[] boxes = (radioButtonRoot.GetComponentsInChildren<UICheckBoxTwoUITextures>(true));

				for (int i = 0, imax = boxes.Length; i < imax; ++i)
				{
					UICheckBoxTwoUITextures cb = boxes[i];
					if (cb != this && cb.radioButtonRoot == radioButtonRoot)
						cb.SetChecked(false,false);
				}
			}
			
			if (normalSprite != null) normalSprite.gameObject.active = !state;
			if (checkSprite != null) checkSprite.gameObject.active = state;

			mChecked = state;

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && sendMessage)
			{
				current = this;
#if UNITY_FLASH
				eventReceiver.SendMessage(functionName, mChecked);
#else
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
#endif
				current = null;
			}
		}
	}
}
