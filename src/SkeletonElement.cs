/*
 * One bone's sprite entry with binary save and load. Load reads the fields in exactly the order
 * Write writes them. Texture itself is not stored; only TextureName is.
 */
using UnityEngine;

using System.IO;

public class SkeletonElement
{
	public EBoneType 	Bone;
	public string 		TextureName;
	public Texture2D	Texture;
	public Vector2	Pivot;
	public Vector2	Position;
	
	internal void Write (BinaryWriter bw)
	{
		bw.Write ((int)Bone);
		bw.Write (TextureName);
		bw.Write (Pivot.x);
		bw.Write (Pivot.y);
		bw.Write (Position.x);
		bw.Write (Position.y);
		
	}

	internal void Load(BinaryReader br)
	{
		Bone = (EBoneType)br.ReadInt32 ();
		TextureName = br.ReadString ();
		Pivot.x = br.ReadSingle() ;
		Pivot.y = br.ReadSingle() ;
		Position.x = br.ReadSingle() ;
		Position.y = br.ReadSingle() ;
	}
}
