/*
 * Sprite plane component that also runs in the editor. Awake caches the required MeshFilter and
 * MeshRenderer, and Start then builds the plane through CreatePlane, so the components are ready
 * before it runs.
 */
using UnityEngine;

[AddComponentMenu("Sprites/Sample Sprite Plane")]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public partial class SimpleSpritePlane : MonoBehaviour
{
    // Components
	MeshFilter meshFilter;
	MeshRenderer meshRenderer;



	#region - Fields -

	// Sprite size
	[SerializeField] Vector2 size = Vector2.one;
	/// <summary>
	/// Defaults to (0.5, 0.5).
	/// </summary>
	public Vector2 zero = Vector2.one / 2f;

	// Border radius
	[SerializeField] RectOffset border = new RectOffset(0, 0, 0, 0);



	// Texture size
	[SerializeField] Vector2 textureSize = Vector2.one;

	#endregion



	#region - Messages -

	void Awake()
	{		
		meshFilter = GetComponent<MeshFilter>();
		meshRenderer = GetComponent<MeshRenderer>();
	}



    void Start ()
    {
		CreatePlane();
    }
    #endregion

} // class
