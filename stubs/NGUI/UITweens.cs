// Part of the replacement for the NGUI widget library: tweens, animation and spring helpers (they run on the engine's frame time).
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// Runs from its start to its end value over duration seconds (once, looping or back and forth),
/// one step each frame while enabled. At the end of a Once run it disables itself and sends
/// callWhenFinished(this tween) to eventReceiver.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float mFactor;
	float mDirection = 1f;

	/// <summary>Restarts the tween of type T on go (added if missing) from its start.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		UITweener tw = comp;
		tw.duration = duration;
		tw.mFactor = 0f;
		tw.mDirection = 1f;
		tw.enabled = true;
		return comp;
	}

	/// <summary>Plays on from where it is, towards its end (forward) or its start.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	void Update()
	{
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		if (style == Style.Loop && (mFactor > 1f || mFactor < 0f))
		{
			mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		bool finished = style == Style.Once && (mFactor > 1f || mFactor < 0f);
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(Ease(mFactor), finished);
		if (!finished) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float f)
	{
		switch (method)
		{
		case Method.EaseIn:
			return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
		case Method.EaseOut:
			return Mathf.Sin(0.5f * Mathf.PI * f);
		case Method.EaseInOut:
			return f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
		}
		return f;
	}

	/// <summary>Applies the eased factor (0 = start, 1 = end).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

/// <summary>Turns between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Vector3.Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

/// <summary>Colours the widget on its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
			w.color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor, from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		comp.from = w != null ? w.color : color;
		comp.to = color;
		return comp;
	}
}

/// <summary>Moves its object from one transform's place, turn and scale to another's.</summary>
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (from == null || to == null) return;
		transform.position = Vector3.Lerp(from.position, to.position, factor);
		transform.rotation = Quaternion.Euler(Vector3.Lerp(from.rotation.eulerAngles, to.rotation.eulerAngles, factor));
		transform.localScale = Vector3.Lerp(from.localScale, to.localScale, factor);
	}
}

/// <summary>
/// Plays an animation clip. The engine's animations have no running time, so the clip counts as
/// played by the next frame, when eventReceiver gets callWhenFinished(this).
/// </summary>
public class ActiveAnimation : MonoBehaviour
{
	public GameObject eventReceiver;
	public string callWhenFinished;

	void Update()
	{
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
	{
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.enabled = true;
		return aa;
	}

	public static ActiveAnimation Play(Animation anim, Direction playDirection) { return Play(anim, null, playDirection); }
}

/// <summary>Pulls its object to target, faster with more strength.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Transform t = transform;
		t.localPosition = Vector3.Lerp(t.localPosition, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((target - t.localPosition).magnitude > 0.01f) return;
		t.localPosition = target;
		enabled = false;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
