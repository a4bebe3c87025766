using UnityEngine;

/// <summary>
/// The plane's mesh: a nine-slice quad of the given size around its zero point, whose border keeps
/// its size in texture pixels while the middle stretches.
/// </summary>
public partial class SimpleSpritePlane
{
	void CreatePlane()
	{
		float[] xs = new float[] { 0f, border.left, size.x - border.right, size.x };
		float[] ys = new float[] { 0f, border.bottom, size.y - border.top, size.y };
		float[] us = new float[] { 0f, border.left / textureSize.x, 1f - border.right / textureSize.x, 1f };
		float[] vs = new float[] { 0f, border.bottom / textureSize.y, 1f - border.top / textureSize.y, 1f };
		Vector3[] vertices = new Vector3[16];
		Vector2[] uv = new Vector2[16];
		for (int y = 0; y < 4; y++)
		{
			for (int x = 0; x < 4; x++)
			{
				vertices[y * 4 + x] = new Vector3(xs[x] - zero.x * size.x, ys[y] - zero.y * size.y, 0f);
				uv[y * 4 + x] = new Vector2(us[x], vs[y]);
			}
		}
		int[] triangles = new int[54];
		int t = 0;
		for (int y = 0; y < 3; y++)
		{
			for (int x = 0; x < 3; x++)
			{
				int i = y * 4 + x;
				triangles[t++] = i;
				triangles[t++] = i + 4;
				triangles[t++] = i + 1;
				triangles[t++] = i + 1;
				triangles[t++] = i + 4;
				triangles[t++] = i + 5;
			}
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		meshFilter.sharedMesh = mesh;
	}
}
