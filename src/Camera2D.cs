using UnityEngine;

/// <summary>
/// Keeps the main camera showing a virtual screen of screenWidth x screenHeight units, one unit a
/// pixel; ResetCamera2D goes back to the real screen size.
/// </summary>
public class Camera2D : MonoBehaviour
{
	public int screenWidth;

	public int screenHeight;

	private void Awake()
	{
		ResetCamera2D();
	}

	private void Update()
	{
		GetComponent<Camera>().orthographicSize = screenHeight / 2f;
	}

	private void ResetCamera2D()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
	}
}
