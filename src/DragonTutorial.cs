/*
 * Only holds texture and tween references; its Start and Update are empty.
 */
using UnityEngine;

public class DragonTutorial : MonoBehaviour
{
	[SerializeField] private UITexture m_Texture;
	[SerializeField] private TweenPosition m_TweenPos;

	void Start()
	{
	}

	void Update()
	{
	}
}
