// Stand-in for the EasyMotion2D sprite-animation package: sprites, the component tree, keyframes, events and segments of a clip, with their binary form.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>One image of a clip: a rectangle of the atlas texture, turned by rotation about pivot.</summary>
public class Sprite : ScriptableObject
{
	public string spriteName = string.Empty;
	public EBoneType BoneType;
	public Texture2D image;
	public Rect imageRect;
	public Vector2 pivot;
	public float rotation;
	public Vector3[] vertices = new Vector3[4];

	/// <summary>Computes the quad's corners from imageRect, pivot and rotation.</summary>
	public void Init()
	{
		Quaternion turn = Quaternion.Euler(0f, 0f, rotation);
		float left = -pivot.x, right = imageRect.width - pivot.x, bottom = pivot.y - imageRect.height, top = pivot.y;
		vertices = new Vector3[] { turn * new Vector3(left, bottom), turn * new Vector3(right, bottom), turn * new Vector3(right, top), turn * new Vector3(left, top) };
	}

	public void SetTexture(string textureName)
	{
		image = Resources.Load(textureName) as Texture2D;
		spriteName = textureName;
		Init();
	}

	/// <summary>With a clip, the first sprite of each name joins clip.SpriteCache.</summary>
	public void LoadFromFile(BinaryReader br, SpriteAnimationClip clip)
	{
		name = br.ReadString();
		spriteName = br.ReadString();
		BoneType = (EBoneType)br.ReadInt32();
		imageRect = (Rect)SpriteAnimationUtility.ReadValue(typeof(Rect), br);
		pivot = (Vector2)SpriteAnimationUtility.ReadValue(typeof(Vector2), br);
		rotation = br.ReadSingle();
		if (clip != null && !clip.SpriteCache.ContainsKey(name))
			clip.SpriteCache.Add(name, this);
	}

	public void SaveToFile(BinaryWriter bw)
	{
		bw.Write(name ?? string.Empty);
		bw.Write(spriteName);
		bw.Write((int)BoneType);
		SpriteAnimationUtility.WriteValue(imageRect, bw);
		SpriteAnimationUtility.WriteValue(pivot, bw);
		bw.Write(rotation);
	}
}

/// <summary>A node of a clip's tree: its keyframes and its children.</summary>
public class SpriteAnimationComponent
{
	public string name;
	public string _fullPath;
	public SpriteAnimationComponent parent;
	public SpriteAnimationClip clip;
	public SpriteAnimationKeyFrame[] keyFrames = new SpriteAnimationKeyFrame[0];
	public SpriteAnimationComponent[] childs = new SpriteAnimationComponent[0];

	public SpriteAnimationComponent(string name)
	{
		this.name = name;
	}

	/// <summary>Copies the tree; keyframes are shared.</summary>
	public SpriteAnimationComponent(SpriteAnimationComponent source)
	{
		name = source.name;
		keyFrames = (SpriteAnimationKeyFrame[])source.keyFrames.Clone();
		childs = Array.ConvertAll(source.childs, c => new SpriteAnimationComponent(c));
	}

	/// <summary>Puts the keyframes in frame order.</summary>
	public void CalcCurve()
	{
		Array.Sort(keyFrames, KeyFrameComparer.comparer);
	}

	/// <summary>Adds child to childs unless it is there already.</summary>
	public void fek(SpriteAnimationComponent child)
	{
		if (Array.IndexOf(childs, child) < 0)
		{
			Array.Resize(ref childs, childs.Length + 1);
			childs[childs.Length - 1] = child;
		}
	}

	/// <summary>Full path: the names from the root down, joined by '/'.</summary>
	public string fem()
	{
		return parent == null ? name : parent.fem() + "/" + name;
	}

	/// <summary>Frame count: one past the last keyframe's frame.</summary>
	public int fen()
	{
		int count = 0;
		foreach (SpriteAnimationKeyFrame keyFrame in keyFrames)
			count = Mathf.Max(count, keyFrame.frameIndex + 1);
		return count;
	}

	public void LoadFromFile(BinaryReader br, SpriteAnimationClip clip)
	{
		name = br.ReadString();
		keyFrames = new SpriteAnimationKeyFrame[br.ReadInt32()];
		for (int i = 0; i < keyFrames.Length; i++)
		{
			keyFrames[i] = new SpriteAnimationKeyFrame();
			keyFrames[i].LoadFromFile(br, clip);
		}
		childs = new SpriteAnimationComponent[br.ReadInt32()];
		for (int i = 0; i < childs.Length; i++)
		{
			childs[i] = new SpriteAnimationComponent(string.Empty);
			childs[i].LoadFromFile(br, clip);
		}
	}

	public void SaveToFile(BinaryWriter bw)
	{
		bw.Write(name);
		bw.Write(keyFrames.Length);
		Array.ForEach(keyFrames, k => k.SaveToFile(bw));
		bw.Write(childs.Length);
		Array.ForEach(childs, c => c.SaveToFile(bw));
	}
}

public class SpriteAnimationKeyFrame
{
	public int frameIndex;
	public Sprite sprite;
	public Vector2 position;
	public float rotation;
	private Vector2 storedPosition;
	private float storedRotation;
	private Sprite storedSprite;

	public void Store()
	{
		storedPosition = position;
		storedRotation = rotation;
		storedSprite = sprite;
	}

	public void Restore()
	{
		position = storedPosition;
		rotation = storedRotation;
		sprite = storedSprite;
	}

	/// <summary>A sprite whose name the clip has already met is the clip's shared one.</summary>
	public void LoadFromFile(BinaryReader br, SpriteAnimationClip clip)
	{
		frameIndex = br.ReadInt32();
		position = (Vector2)SpriteAnimationUtility.ReadValue(typeof(Vector2), br);
		rotation = br.ReadSingle();
		if (br.ReadBoolean())
		{
			Sprite read = (Sprite)ScriptableObject.CreateInstance(typeof(Sprite));
			read.LoadFromFile(br, clip);
			sprite = clip.SpriteCache[read.name];
		}
	}

	public void SaveToFile(BinaryWriter bw)
	{
		bw.Write(frameIndex);
		SpriteAnimationUtility.WriteValue(position, bw);
		bw.Write(rotation);
		bw.Write(sprite != null);
		if (sprite != null)
			sprite.SaveToFile(bw);
	}
}

/// <summary>A call at a frame of the clip; time is set from frameIndex by the clip.</summary>
public class SpriteAnimationEvent
{
	public int frameIndex;
	public float time;
	public string functionName = string.Empty, stringParameter = string.Empty;
	public int intParameter;
	public EFXflag FxFlag;
	public EActionType action;
	public SpriteAnimation animationState;

	public void LoadFromFile(BinaryReader br)
	{
		frameIndex = br.ReadInt32();
		functionName = br.ReadString();
		stringParameter = br.ReadString();
		intParameter = br.ReadInt32();
		FxFlag = (EFXflag)br.ReadInt32();
		action = (EActionType)br.ReadInt32();
	}

	public void SaveToFile(BinaryWriter bw)
	{
		bw.Write(frameIndex);
		bw.Write(functionName);
		bw.Write(stringParameter);
		bw.Write(intParameter);
		bw.Write((int)FxFlag);
		bw.Write((int)action);
	}
}

/// <summary>A named run of frames, startKeyFrame to endKeyFrame inclusive.</summary>
public class SpriteAnimationSegment
{
	public string name;
	public int startKeyFrame, endKeyFrame;
}

public class SpriteMetadata
{
	public Vector2 Pivot, Position;
	public float Rotation;
}
