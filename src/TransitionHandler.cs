/*
 * Fades a sprite out. OnStart(true) makes it opaque with its collider enabled and holds it there.
 * OnStart(false) then starts a fade lasting Duration seconds, after which the sprite is
 * transparent and the collider is off.
 */
using UnityEngine;

public class TransitionHandler : MonoBehaviour
{
	private UISprite m_Sprite;

	[SerializeField]
	private float Duration = 1;

	private float m_TimeWait = 0f;

	private bool isTransition;

	void Start()
	{
		m_Sprite = gameObject.GetComponent<UISprite>();
	}

	void OnEnable()
	{
		m_Sprite = gameObject.GetComponent<UISprite>();
		m_TimeWait = Duration;
	}

	private void OnStart(bool _start)
	{
		// A stop request is ignored unless the sprite is held or has already finished fading.
		if (!_start && !isTransition) return;
		isTransition = _start;
		m_TimeWait = Duration;
		m_Sprite.alpha = 1f;
		collider.enabled = true;
	}

	void Update()
	{
		if (isTransition) return;
		if (m_TimeWait > 0f)
		{
			// Removes 1/Duration alpha per second, so with Duration 1 the sprite empties in one
			// second.
			float delta = Time.deltaTime * 1 / Duration;
			m_TimeWait -= Time.deltaTime;
			m_Sprite.alpha -= delta;
		}
		else
		{
			isTransition = true;
			collider.enabled = false;
			m_Sprite.alpha = 0f;
		}
	}
}
