using UnityEngine;

/// <summary>
/// The glint running over the level-up star: the offset moves the star texture sideways.
/// </summary>
public class starH : MonoBehaviour
{
	internal void SetOffset(float offset)
	{
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset, 0f);
	}
}
