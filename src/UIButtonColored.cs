using UnityEngine;

/// <summary>
/// Tints the button's sprite: ColorNormal, ColorDisable when not enabled (it still takes clicks, so
/// the handler can say why), ColorPressed while held. A lock-disabled button (and one disabled by SetEnable) takes no clicks.
/// </summary>
public class UIButtonColored : MonoBehaviour
{
	public Color ColorNormal = Color.white;
	public Color ColorPressed = Color.gray;
	public Color ColorDisable = Color.gray;
	public EButton m_Button;
	public bool _isEnable = true;

	private bool m_Locked = false;
	private bool m_Pressed = false;
	private UISprite m_Sprite;

	public bool IsEnable
	{
		get
		{
			return _isEnable;
		}
		set
		{
			_isEnable = value;
		}
	}

	public bool IsLockDisable
	{
		get
		{
			return m_Locked;
		}
		set
		{
			m_Locked = value;
			if (collider != null)
				collider.enabled = !value;
		}
	}

	public void SetEnable(bool enable)
	{
		IsEnable = enable;
		IsLockDisable = !enable;
	}

	void Start()
	{
		m_Sprite = GetComponentInChildren<UISprite>();
	}

	void OnPress(bool isPressed)
	{
		m_Pressed = isPressed && _isEnable;
	}

	void Update()
	{
		if (m_Sprite != null)
			m_Sprite.color = m_Pressed ? ColorPressed : (_isEnable ? ColorNormal : ColorDisable);
	}
}
