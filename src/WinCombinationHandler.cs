/*
 * One payout row of a slot machine. It shows the coefficient times the bet, glows and plays a
 * sound when its object name matches the winning combination, and opens a localized popup on
 * click. SetCoeff has to come before SetBet, and the glow tween exists only after Start or
 * OnEnable has run.
 */
using UnityEngine;

public class WinCombinationHandler : MonoBehaviour
{
	public int coeff;

	public UISprite glowSprite;

	public int sum;

	public int popupLocaleId;

	private TweenColor glowTween;

	private void Start()
	{
		this.glowTween = this.glowSprite.GetComponent<TweenColor>();
		if (this.glowTween == null)
		{
			this.glowTween = this.glowSprite.gameObject.AddComponent<TweenColor>();
		}
		// The glow loops every 0.3 seconds between transparent white and white. It starts
		// disabled, with the sprite set to the transparent colour.
		this.glowTween.from = new Color(1f, 1f, 1f, 0f);
		this.glowTween.to = Color.white;
		this.glowTween.method = UITweener.Method.EaseInOut;
		this.glowTween.style = UITweener.Style.Loop;
		this.glowTween.duration = 0.3f;
		this.glowTween.enabled = false;
		this.glowSprite.color = this.glowTween.from;
	}

	private void OnEnable()
	{
		// Calling Start on each enable resets the glow. GetComponent finds the tween that was
		// already added, so no duplicate is created.
		this.Start();
	}

	internal void SetCoeff(int _coeff)
	{
		this.coeff = _coeff;
	}

	internal void SetBet(int _bet)
	{
		// For example, a coefficient of 5 and a bet of 20 give 100.
		this.sum = this.coeff * _bet;
		UILabel uILabel = base.gameObject.GetComponentInChildren<UILabel>();
		if (uILabel != null)
		{
			uILabel.text = World.GetText(this.sum);
		}
	}

	internal void SetWinCombination(string win_comb)
	{
		// The combination is matched against this GameObject's name, such as "comb_03".
		if (win_comb == base.name)
		{
			this.glowTween.enabled = true;
			this.PlayWinSound(win_comb);
		}
	}

	internal void ResetWinCombination()
	{
		if (this.glowTween.enabled)
		{
			this.glowTween.enabled = false;
			this.glowSprite.color = this.glowTween.from;
		}
	}

	private void PlayWinSound(string comb_name)
	{
		// Names outside comb_01 to comb_11 play no sound.
		switch (comb_name)
		{
		case "comb_11":
			World.PlayFx("01_1shovel");
			break;
		case "comb_10":
			World.PlayFx("02_2shovels");
			break;
		case "comb_09":
			World.PlayFx("03_3shovels");
			break;
		case "comb_08":
			World.PlayFx("04_3minions");
			break;
		case "comb_07":
			World.PlayFx("05_3eyes");
			break;
		case "comb_06":
			World.PlayFx("06_2artifacts");
			break;
		case "comb_05":
			World.PlayFx("07_3horseshoe");
			break;
		case "comb_04":
			World.PlayFx("08_3clovers");
			break;
		case "comb_03":
			World.PlayFx("09_3gold");
			break;
		case "comb_02":
			World.PlayFx("10_3mushes");
			break;
		case "comb_01":
			World.PlayFx("11_3artifacts");
			break;
		}
	}

	private void OnClick()
	{
		// Other popups are told to hide first. After that, a zero popupLocaleId means no new popup
		// is opened.
		World.GetUiRootObject().BroadcastMessage("HideExPopup");
		if (this.popupLocaleId == 0)
		{
			return;
		}
		GameObject gameObject = new GameObject("popup");
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = Vector3.one;
		SlotMashinePopup slotMashinePopup = gameObject.AddComponent<SlotMashinePopup>();
		slotMashinePopup.SlotMashinePopupInit(this.popupLocaleId);
	}
}
