/*
 * Grows the hit texture from 0.1 scale, fades its alpha with the remaining time, and destroys
 * itself once that time drops below zero.
 */
using UnityEngine;

public class DragonStarHitHandler : MonoBehaviour
{
	[SerializeField] private UITexture m_StarHitTxt;
	public float time = 0.02f;

	void Start()
	{
		m_StarHitTxt.transform.localScale = Vector3.one * 0.1f;
	}

	void Update()
	{
		time -= Time.deltaTime;
		if (time < 0)
			DestroyImmediate(gameObject);
		else
		{
			m_StarHitTxt.alpha = time;
			m_StarHitTxt.transform.localScale += Vector3.one * Time.deltaTime;
		}
	}
}
