/*
 * A flip-style digit made of three sprites. The upper sprite shows the next digit's top half, the
 * lower sprite shows the current digit's bottom half, and the middle flap sits above both at depth
 * 10. Setting CurrentDigit stores the target and starts a two-stage TweenValue. The first half
 * tweens from 18 to 0. The second half re-pivots the flap to the top, shows the next digit's
 * bottom half and tweens from 0 to 18. When it ends, the current digit advances by one and the
 * cycle repeats until it reaches the target.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Digit Label")]
[ExecuteInEditMode]
public class UIDigitLabel : MonoBehaviour
{		
	public UISprite spriteDigitUp;
	public UISprite spriteDigitDown;
	public UISprite spriteDigitMidle;
	
	/// <summary>
    ///  只是显示的数字
	/// </summary>
	private int currentDigit = 0;
	
	/// <summary>
	/// 最终显示的数字
	/// </summary>
	private int targetDigit = 0;
	
	/// <summary>
	/// 变化的目标数字
	/// </summary>
	internal int nextDigit = 1;
	

	internal bool autoRecalc = true;
	
	public int CurrentDigit
	{
		set
		{
			if(currentDigit != value)
			{
				targetDigit = value;
				SetNextDigit();
				DigitProcess();
			}
		}
		
		get
		{
			return currentDigit;
		}
	}
	
	private void SetNextDigit()
	{
		// Digits only count upward and wrap, so going from 9 to 2 flips through 0 and 1.
		if(currentDigit == 9)
		{
			nextDigit = 0;
		}
		else
		{
			nextDigit = currentDigit + 1;
		}
	}

	void Awake()
	{
		ResetDigits();
	}
	
	internal void ResetDigits()
	{
		if(spriteDigitUp != null)
		{
			spriteDigitUp.pivot = UIWidget.Pivot.Bottom;
			spriteDigitUp.transform.position = transform.position;
			spriteDigitUp.depth = 9;
			
			spriteDigitUp.spriteName = GetSpriteName(nextDigit, true);
		}
		
		if(spriteDigitMidle != null)
		{
			spriteDigitMidle.pivot = UIWidget.Pivot.Bottom;
			spriteDigitMidle.transform.position = transform.position;
			spriteDigitMidle.transform.localEulerAngles = Vector3.zero;
			spriteDigitMidle.depth = 10;
			
			spriteDigitMidle.spriteName = GetSpriteName(currentDigit, true);
		}
		
		if(spriteDigitDown != null)
		{
			spriteDigitDown.pivot = UIWidget.Pivot.Top;
			spriteDigitDown.transform.position = transform.position;
			spriteDigitDown.depth = 9;
			
			spriteDigitDown.spriteName = GetSpriteName(currentDigit, false);
		}
	}
	
	private string GetSpriteName(int digit, bool isUpper)
	{
		string sprite = "digit_";
		
		// Builds names such as digit_7_1 for an upper half and digit_7_2 for a lower half, and a
		// digit of -1 uses g in place of a number.
		sprite += (digit == -1 ? "g" : digit.ToString()) + (isUpper ? "_1" : "_2");
		return sprite;		
	}
		
	internal void SetCurrentDigit(int d)
	{
		currentDigit = d;
	}
		
	internal void SetNextDigit(int d)
	{
		nextDigit = d;
	}
	
	internal void DigitProcess()
	{
		OnFirstHalfProcess();
	}
	 
	/// <summary>
	/// Scales only the middle flap vertically and marks it changed so NGUI redraws it.
	/// </summary>
	private void SetValue(float scale)
	{
		TransformTools.LocalScaleY(spriteDigitMidle.transform, scale);
		spriteDigitMidle.MarkAsChanged();
	}

	private void OnFirstHalfProcess()
	{
		TweenValue tw = TweenValue.Begin(gameObject, UIDigitLabelGroup.time * 0.5f, 0);
		tw.from = 18;
		tw.target = transform;
		tw.eventReceiver = gameObject;
		tw.callWhenFinished = "OnLastHalfProcess";
	}
	
	private void OnLastHalfProcess()
	{
		spriteDigitMidle.pivot = UIWidget.Pivot.Top;
		
		spriteDigitMidle.spriteName = GetSpriteName(nextDigit, false);
		
		TweenValue tw = TweenValue.Begin(gameObject, UIDigitLabelGroup.time * 0.5f, 18);
		tw.from = 0;
		tw.target = transform;
		tw.eventReceiver = gameObject;
		tw.callWhenFinished = "OnEndProcess";
		
	}
	
	private void OnEndProcess()
	{
		// With autoRecalc false, the chain stops after the second half and currentDigit keeps its
		// old value.
		if(!autoRecalc) return;
		
		currentDigit = nextDigit;
		SetNextDigit();
		ResetDigits();
		
		// For example, going from 3 to 6 runs three full flips, through 4, 5 and 6, each taking
		// UIDigitLabelGroup.time.
		if(targetDigit != currentDigit)
		{
			DigitProcess();
		}
		
	}
}
