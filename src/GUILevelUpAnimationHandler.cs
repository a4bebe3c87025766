/*
 * Shows a level-up popup. A caption label fades in, then a one-second delay starts a one-shot idle
 * animation. When that ends, particle bursts repeat at random spots and two wind transforms rock
 * in opposite directions. Tweens call back by method name (SetAlpha, SetStarOffset, OnWind,
 * StartAnimation, StartFireWorks), so those names must not change. Clicking or the global escape
 * destroys the popup, which unregisters the dialog and clears the static isActive flag.
 */
using UnityEngine;
using System;

public class GUILevelUpAnimationHandler : MonoBehaviour {

    public AnimationHandler animationHandler;

    public ParticleEmitter particles;

    public Transform labelTarget;

	public TweenValue starBlickTweener;

	public starH starBlick;

    public Transform wind1;
    public Transform wind2;

    private Vector3 wind1Rot = Vector3.zero;
    private Vector3 wind2Rot = Vector3.zero;

	private UILabel capLabel;

	public static bool isActive = false;

    private void Awake() {

        isActive = true;

        capLabel = NGUITools.AddWidget<UILabel>(labelTarget.gameObject);
        capLabel.font = World.GetFontComponent();
        capLabel.transform.localScale = new Vector3(26, 26, 1);
        capLabel.transform.localPosition = new Vector3(0f, 0f, -1f);
        capLabel.effectStyle = UILabel.Effect.Shadow;
        capLabel.LocaleID = 804;
        // The label starts invisible; the one-second tween below raises it toward 1 through
        // SetAlpha.
        capLabel.alpha = 0;

		var at = TweenValue.Begin(capLabel.gameObject, 1f, 1);
		at.target = transform;
		at.customFunction = "SetAlpha";

		if (starBlickTweener != null) {
			starBlickTweener.customFunction = "SetStarOffset";
		}

	}

	private void SetAlpha(float val) {
		if (capLabel != null) {
			capLabel.alpha = val;
		}
	}

    // Use this for initialization
    private void Start() {
        var at = TweenValue.Begin(gameObject, 1f, 1);
        at.eventReceiver = gameObject;
        at.callWhenFinished = "StartAnimation";

        Dlg.RegisterDialog(1011, gameObject);
    }

    private void StartAnimation() {
        
        animationHandler.Play("idle", WrapMode.Once, endedHandler);
    }

    private void endedHandler(object sender, EventArgs e) {
        StartFireWorks();
        WindAnimation();

    }

    private void StartFireWorks() {

        if (particles != null) {

            Vector3 pos = new Vector3();
            // The sign of x is a coin flip, which puts the burst on either side of center; z keeps
            // the emitter's own depth.
            pos.x = UnityEngine.Random.Range(360, 100) * (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1);
            pos.y = UnityEngine.Random.Range(-200, 200);
            pos.z = particles.transform.localPosition.z;

            particles.transform.localPosition = pos;
            particles.Emit();

            // Each 0.6 s tween ends by calling StartFireWorks again, so bursts keep repeating
            // until the object is destroyed.
            var at = TweenValue.Begin(gameObject, 0.6f, 1f);
            at.from = 0;
            at.callWhenFinished = "StartFireWorks";
        }

    }

    private void WindAnimation() {

        // The base angles are captured once, so OnWind offsets from a fixed origin instead of
        // adding up frame after frame.
        wind1Rot = wind1.localEulerAngles;
        wind2Rot = wind2.localEulerAngles;

		starBlickTweener.enabled = true;

        // The value ping-pongs between -3 and 0. OnWind applies it with opposite signs, so at -3
        // wind1 turns 3 degrees one way and wind2 3 degrees the other.
        var at = TweenValue.Begin(wind1.gameObject, 0.4f, 2f);
        at.style = UITweener.Style.PingPong;
        at.from = -3;
        at.Value = 0;
        at.target = transform;
        at.customFunction = "OnWind";
    }

    private void OnWind(float val) {
        wind1.localEulerAngles = new Vector3(wind1Rot.x, wind1Rot.y, wind1Rot.z + val);
        wind2.localEulerAngles = new Vector3(wind2Rot.x, wind2Rot.y, wind2Rot.z - val);
    }

	private void SetStarOffset(float val) {
		starBlick.SetOffset(val);
	}
	
	void OnGlobalEscapeClick() {
		OnClick();
	}

    private void OnClick() {
        GameObject.Destroy(gameObject);
    }

    private void OnDestroy() {
        // The id must match the one passed to RegisterDialog in Start.
        Dlg.UnRegisterDialog(1011);

		isActive = false;
    }
}
