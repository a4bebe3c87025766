/*
 * Plain sprite record whose name starts empty and whose offset starts at zero.
 */
using UnityEngine;

class SpriteData
{
	internal int Id;

	internal int level;

	internal Vector3[] Vertices;

	internal TextureData Texture;

	internal string name;

	internal Vector3 Offset;

	public SpriteData()
	{
		this.name = string.Empty;
		this.Offset = Vector3.zero;
	}
}
