// Part of the replacement for the NGUI widget library: buttons, checkboxes, sliders, inputs and the UI camera.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		// The pointer's place (the host is the pointer device).
		public Vector2 pos => Input.mousePosition;
		public GameObject current;
		public GameObject pressed;
	}

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static GameObject hoveredObject;

	public static bool IsHighlighted(GameObject go) { return hoveredObject == go; }

	void Awake() { currentCamera = GetComponent<Camera>(); }
}

public class UIButton : MonoBehaviour
{
	/// <summary>The object whose widgets show the button's state; its own object when not set.</summary>
	public GameObject tweenTarget;

	void Awake()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	/// <summary>A disabled button's collider is off, so it takes no touches.</summary>
	public bool isEnabled
	{
		get { Collider col = collider; return col == null || col.enabled; }
		set { Collider col = collider; if (col != null) col.enabled = value; }
	}

	public void SetEnable(bool enable) { isEnabled = enable; }
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	/// <summary>Receives functionName(sender object); its own object when not set.</summary>
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonTween : MonoBehaviour
{
	/// <summary>Its tweens (and its children's) play on click; its own object when not set.</summary>
	public GameObject tweenTarget;
	public Direction playDirection = Direction.Forward;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;

	void OnClick()
	{
		if (!enabled) return;
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.active)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			go.SetActiveRecursively(true);
		}
		foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
			tw.Play(playDirection != Direction.Reverse);
	}
}

/// <summary>
/// Sends functionName(isChecked) to eventReceiver (its own object when not set) when it changes;
/// with functionName empty it sends functionNameCustom(this checkbox). The boxes sharing a
/// radioButtonRoot form a radio group: checking one unchecks the others, and a click does not
/// uncheck.
/// </summary>
public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public string functionNameCustom;
	public Transform radioButtonRoot;
	public bool startsChecked = true;
	public int Index;
	bool mChecked;
	bool mStarted;
	bool mEnable = true;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (value || !mStarted || Group().Count == 0) Set(value, true); }
	}

	/// <summary>A disabled box ignores clicks.</summary>
	public bool IsEnable
	{
		get { return mEnable; }
		set { mEnable = value; Collider col = collider; if (col != null) col.enabled = value; }
	}

	public static void SetActiveInGroup(Transform group, int index)
	{
		foreach (UICheckbox cb in group.GetComponentsInChildren<UICheckbox>(true))
			cb.SetChecked(cb.Index == index, false);
	}

	// Until it starts, the box is in the state it will start with.
	void Awake() { mChecked = startsChecked; }

	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked, false);
	}

	void OnClick()
	{
		if (enabled && mEnable) isChecked = !isChecked;
	}

	public void SetChecked(bool value) { if (mChecked != value) Set(value, true); }

	public void SetChecked(bool value, bool sendMessage) { if (mChecked != value) Set(value, sendMessage); }

	/// <summary>The other boxes of this box's radio group.</summary>
	List<UICheckbox> Group()
	{
		List<UICheckbox> group = new List<UICheckbox>();
		if (radioButtonRoot != null)
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) group.Add(cb);
		return group;
	}

	void Set(bool state, bool sendMessage)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			return;
		}
		if (mChecked == state) return;
		if (state)
			foreach (UICheckbox cb in Group()) cb.Set(false, false);
		mChecked = state;
		if (!sendMessage || eventReceiver == null) return;
		if (!string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		else if (!string.IsNullOrEmpty(functionNameCustom))
			eventReceiver.SendMessage(functionNameCustom, this, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// A value 0..1, split into NumberOfSteps steps when there are two or more; a press or drag on its
/// collider sets it from the pointer. Setting sliderValue sends functionName(this slider) to
/// eventReceiver when the value changes; setting currentStep (or SetCurrentStepMsg) sends
/// functionName and then functionNameEnd, as a finished move (a release) does; SetValue and
/// SetCurrentStep move it silently.
/// </summary>
public class UISlider : MonoBehaviour
{
	public Transform foreground;
	public Transform thumb;
	public Vector2 fullSize = Vector2.zero;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public string functionNameEnd = "OnSliderChangeEnd";
	public int NumberOfSteps;
	/// <summary>Set when the slider is touched; the receiver clears it.</summary>
	public bool handMadeClick;
	[SerializeField] float mValue;

	public float sliderValue
	{
		get { return mValue; }
		set { if (Set(value) && eventReceiver != null) eventReceiver.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver); }
	}

	public int currentStep
	{
		get { return NumberOfSteps > 1 ? Mathf.RoundToInt(mValue * (NumberOfSteps - 1)) : 0; }
		set { SetCurrentStepMsg(value); }
	}

	void Awake()
	{
		if (foreground != null && fullSize.x == 0f && fullSize.y == 0f) fullSize = foreground.localScale;
	}

	/// <summary>A press puts the value where the pointer is along the collider's length; the release ends the move.</summary>
	void OnPress(bool pressed)
	{
		if (!pressed)
		{
			if (eventReceiver != null) eventReceiver.SendMessage(functionNameEnd, this, SendMessageOptions.DontRequireReceiver);
			return;
		}
		handMadeClick = true;
		OnDrag(Vector2.zero);
	}

	void OnDrag(Vector2 delta)
	{
		Collider col = collider;
		if (col == null || !col.enabled || UICamera.currentCamera == null) return;
		Bounds box = col.bounds;
		sliderValue = (UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x - box.min.x) / box.size.x;
	}

	bool Set(float value)
	{
		float v = Mathf.Clamp01(value);
		if (NumberOfSteps > 1) v = Mathf.Round(v * (NumberOfSteps - 1)) / (NumberOfSteps - 1);
		if (v == mValue) return false;
		mValue = v;
		return true;
	}

	public void SetValue(float value) { Set(value); }

	public void SetCurrentStep(int step) { Set(NumberOfSteps > 1 ? (float)step / (NumberOfSteps - 1) : 0f); }

	public void SetCurrentStepMsg(int step)
	{
		SetCurrentStep(step);
		if (eventReceiver == null) return;
		eventReceiver.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
		eventReceiver.SendMessage(functionNameEnd, this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Switches the slider's and its thumb's colliders, so it can or cannot be dragged.</summary>
	public void IsEnable(bool enable)
	{
		Collider col = collider;
		if (col != null) col.enabled = enable;
		if (thumb != null && thumb.collider != null) thumb.collider.enabled = enable;
	}
}

/// <summary>Sends functionName once the bar reaches its end, until messageIsSent is cleared.</summary>
public class UIScrollBar : MonoBehaviour
{
	public Transform eventReciever;
	public string functionName;
	public bool messageIsSent;
	[SerializeField] float mValue;

	public float scrollValue
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			if (mValue < 1f || messageIsSent || eventReciever == null || string.IsNullOrEmpty(functionName)) return;
			messageIsSent = true;
			eventReciever.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>Keeps its text in its label (the host's "type" command sets it).</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int maxChars;
	[SerializeField] string mText = string.Empty;
	[SerializeField] string mDefaultText = string.Empty;

	public string text
	{
		get { return label != null ? label.text : mText; }
		set { mText = value ?? string.Empty; if (label != null) label.text = mText; }
	}

	public string GetDefaultText() { return mDefaultText; }

	/// <summary>Shows the new default text if the input still shows the old one.</summary>
	public void SetDefaultText(string value)
	{
		if (text == mDefaultText) text = value;
		mDefaultText = value ?? string.Empty;
	}
}
