/*
 * Publishes the atlas assigned in the inspector through a static field when Start runs.
 */
using UnityEngine;

public class HudController : MonoBehaviour
{
	public static UIAtlas mAtlas;
	public UIAtlas Atlas;
    
	private void Start()
	{
		HudController.mAtlas = Atlas;
	}

	private void Update()
	{
	}
}
