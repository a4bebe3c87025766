// Stand-in for the EasyMotion2D sprite-animation package: clip loading and cache, sprite metadata, sprite layers and the renderer's tint.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SpriteAnimationUtility
{
	private static Dictionary<string, SpriteAnimationClip> clipCache = new Dictionary<string, SpriteAnimationClip>();

	/// <summary>
	/// Reads the clip from the resource of that name (a binary TextAsset in SpriteAnimationClip's file form); null when
	/// there is none. With useCache a clip already read is handed out again until ClearCache.
	/// </summary>
	public static SpriteAnimationClip LoadClipFromFile(string name, bool useCache = true)
	{
		SpriteAnimationClip clip;
		if (useCache && clipCache.TryGetValue(name, out clip))
			return clip;
		TextAsset asset = Resources.Load(name, typeof(TextAsset)) as TextAsset;
		if (asset == null)
			return null;
		clip = (SpriteAnimationClip)ScriptableObject.CreateInstance(typeof(SpriteAnimationClip));
		using (BinaryReader br = new BinaryReader(new MemoryStream(asset.bytes)))
			clip.LoadFromFile(br);
		if (useCache)
			clipCache[name] = clip;
		return clip;
	}

	/// <summary>Forgets the clips read so far (screens call it when they close).</summary>
	public static void ClearCache()
	{
		clipCache.Clear();
	}

	/// <summary>Adds the keyframes of the components and of all their children to list.</summary>
	public static void GetKeyFrameList(SpriteAnimationComponent[] components, List<SpriteAnimationKeyFrame> list)
	{
		foreach (SpriteAnimationComponent component in components)
		{
			list.AddRange(component.keyFrames);
			GetKeyFrameList(component.childs, list);
		}
	}

	/// <summary>
	/// The sprites' metadata from the resource "SpritesMetadata" (a count, then per sprite its name, Pivot, Position and
	/// Rotation); empty when there is none.
	/// </summary>
	public static Dictionary<string, SpriteMetadata> ReadByteSpritesMetadataInDict()
	{
		Dictionary<string, SpriteMetadata> dict = new Dictionary<string, SpriteMetadata>();
		TextAsset asset = Resources.Load("SpritesMetadata", typeof(TextAsset)) as TextAsset;
		if (asset == null)
			return dict;
		using (BinaryReader br = new BinaryReader(new MemoryStream(asset.bytes)))
		{
			for (int count = br.ReadInt32(); count > 0; count--)
			{
				string spriteName = br.ReadString();
				dict[spriteName] = new SpriteMetadata { Pivot = (Vector2)ReadValue(typeof(Vector2), br), Position = (Vector2)ReadValue(typeof(Vector2), br), Rotation = br.ReadSingle() };
			}
		}
		return dict;
	}

	/// <summary>Reads a Rect (x, y, width, height) or a Vector2 (x, y) as WriteValue wrote it.</summary>
	public static object ReadValue(Type type, BinaryReader br)
	{
		if (type == typeof(Rect))
			return new Rect(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
		return new Vector2(br.ReadSingle(), br.ReadSingle());
	}

	public static void WriteValue(Rect value, BinaryWriter bw)
	{
		bw.Write(value.x);
		bw.Write(value.y);
		bw.Write(value.width);
		bw.Write(value.height);
	}

	public static void WriteValue(Vector2 value, BinaryWriter bw)
	{
		bw.Write(value.x);
		bw.Write(value.y);
	}
}

/// <summary>A sprite quad in a layer; ownerID is the instance ID of the object it belongs to.</summary>
public class SpritePrimitive
{
	public int id;
	public int ownerID;
	public bool visible = true;
	public long compareKey;
	public Vector3[] position = new Vector3[4];
}

/// <summary>The primitives of one layer, kept in compareKey order.</summary>
class SpriteLayer
{
	private List<SpritePrimitive> primitives = new List<SpritePrimitive>();

	public int size
	{
		get { return primitives.Count; }
	}

	public SpritePrimitive this[int index]
	{
		get { return primitives[index]; }
	}

	public NodeHandle<SpritePrimitive> AddSpritePrimitive(NodeHandle<SpritePrimitive> primitive)
	{
		primitives.Add(primitive.value);
		primitives.Sort(SpritePrimitiveComparer.comparer);
		return new NodeHandle<SpritePrimitive>(primitives.IndexOf(primitive.value), primitive.value, GetHashCode());
	}

	public void Remove(NodeHandle<SpritePrimitive> primitive)
	{
		primitives.Remove(primitive.value);
	}

	public NodeHandle<SpritePrimitive> SetVisible(NodeHandle<SpritePrimitive> primitive, bool visible)
	{
		primitive.value.visible = visible;
		return primitive;
	}
}

/// <summary>The package's sprite renderer: here it only keeps the tint.</summary>
public class SpriteRenderer : MonoBehaviour
{
	public Color color = Color.white;
}
