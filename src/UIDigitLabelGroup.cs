/*
 * Splits a number into decimal digits and assigns them, right-aligned, to the digit labels,
 * filling unused leading labels with zero.
 */
using UnityEngine;
using System.Linq;

[AddComponentMenu("NGUI/UI/Digit Label Group")]
[ExecuteInEditMode]
public class UIDigitLabelGroup : MonoBehaviour {
    public UIDigitLabel[] digits;

    /// <summary>
    /// Duration of one full flip, shared by every label, and each half-flip takes half of it.
    /// </summary>
    public static float time = 0.14f;
    private int currentNumber = 0;

    public int CurrentNumber
    {
        set
        {
            currentNumber = value;
            NumberProcess();
        }

        get
        {
            return currentNumber;
        }
    }
	
	private void NumberProcess()
	{
		// 临时变量指向对象。
        int[] c = currentNumber.ToString().ToCharArray().Select(x => (int)(char.GetNumericValue(x))).ToArray();
		
		// Walks from the last digit and the last label together. For example, 42 on four labels
		// gives 0, 0, 4, 2, and digits beyond the number of labels are dropped.
		int main = c.Length -1;
		for(int i = digits.Length -1; i >= 0; i--)
		{
			if(main >= 0)
			{
				digits[i].CurrentDigit = c[main];
			}
			else
			{
				digits[i].CurrentDigit = 0;
			}
			
			main--;
		}
	}

    private void ResetDigits()
	{
		for(int i = digits.Length - 1; i >= 0; i--)
		{
            digits[i].CurrentDigit = 0;
		}
	}
}
