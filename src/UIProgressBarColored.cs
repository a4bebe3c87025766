/*
 * Shows a whole count against a maximum on a slider. Setting Value or MaxValue stores it,
 * recomputes the fill fraction and then refreshes the label. Setting CustomText or LabelStyle
 * refreshes only the label. Bar and label are recomputed only through these setters.
 */
using UnityEngine;

/// <summary>
/// A slider used as a bar of Value out of MaxValue. Its label shows "Value/MaxValue", or the custom
/// text with the CustomText style.
/// </summary>
public class UIProgressBarColored : UISlider
{
	public enum ELabelStyle
	{
		Value,
		CustomText,
	}

	public UILabel label;
	public ELabelStyle _labelStyle = ELabelStyle.Value;

	[SerializeField] private int m_Value = 0;
	[SerializeField] private int m_MaxValue = 0;
	[SerializeField] private string m_CustomText = string.Empty;

	public ELabelStyle LabelStyle
	{
		get
		{
			return _labelStyle;
		}
		set
		{
			_labelStyle = value;
			UpdateLabel();
		}
	}

	public int Value
	{
		get
		{
			return m_Value;
		}
		set
		{
			SetValue(value);
		}
	}

	public int MaxValue
	{
		get
		{
			return m_MaxValue;
		}
		set
		{
			SetMaxValue(value);
		}
	}

	public string CustomText
	{
		get
		{
			return m_CustomText;
		}
		set
		{
			SetCustomText(value);
		}
	}

	public void SetValue(int value)
	{
		m_Value = value;
		UpdateBar();
	}

	public void SetMaxValue(int value)
	{
		m_MaxValue = value;
		UpdateBar();
	}

	public void SetCustomText(string text)
	{
		m_CustomText = text ?? string.Empty;
		UpdateLabel();
	}

	private void UpdateBar()
	{
		// A MaxValue of zero or less gives an empty bar instead of a division by zero; for
		// example, 3 of 4 fills 0.75.
		sliderValue = m_MaxValue > 0 ? (float)m_Value / m_MaxValue : 0f;
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		if (label != null)
			label.text = _labelStyle == ELabelStyle.CustomText ? m_CustomText : m_Value + "/" + m_MaxValue;
	}
}
