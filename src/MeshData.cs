/*
 * Holds mesh data as a list of Segment objects plus two parallel sets of vertex, normal, tangent,
 * UV and color lists, one suffixed _f and one _i. CalculateSegmentIndices walks the segments in
 * list order and passes one running triangle index through all of them.
 */
using UnityEngine;

public class MeshData
{
	public BetterList<Segment> m_segments;

	public BetterList<Vector3> verts_f;

	public BetterList<Vector3> norms_f;

	public BetterList<Vector4> tans_f;

	public BetterList<Vector2> uvs_f;

	public BetterList<Color> cols_f;

	public BetterList<Vector3> verts_i;

	public BetterList<Vector3> norms_i;

	public BetterList<Vector4> tans_i;

	public BetterList<Vector2> uvs_i;

	public BetterList<Color> cols_i;

	public MeshData()
	{
		this.m_segments = new BetterList<Segment>();
		this.verts_f = new BetterList<Vector3>();
		this.norms_f = new BetterList<Vector3>();
		this.tans_f = new BetterList<Vector4>();
		this.uvs_f = new BetterList<Vector2>();
		this.cols_f = new BetterList<Color>();
		this.verts_i = new BetterList<Vector3>();
		this.norms_i = new BetterList<Vector3>();
		this.tans_i = new BetterList<Vector4>();
		this.uvs_i = new BetterList<Vector2>();
		this.cols_i = new BetterList<Color>();
	}

	internal void CalculateSegmentIndices()
	{
		// Passed by ref, so each segment continues numbering where the previous one stopped.
		int index_tri = 0;
		foreach (Segment m_segment in this.m_segments)
		{
			m_segment.CalculateIndices(ref index_tri);
		}
	}

	internal void ClearAll()
	{
		// Segments get a new list rather than Clear, so a list handed out earlier keeps its
		// contents.
		this.m_segments = new BetterList<Segment>();
		this.verts_f.Clear();
		this.norms_f.Clear();
		this.tans_f.Clear();
		this.uvs_f.Clear();
		this.cols_f.Clear();
		this.verts_i.Clear();
		this.norms_i.Clear();
		this.tans_i.Clear();
		this.uvs_i.Clear();
		this.cols_i.Clear();
	}

	internal void Prepare()
	{
	}
}
