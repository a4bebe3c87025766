// Part of the stand-in for the Unity engine: blank placeholders for art, sound, rendering and particles that keep the values set on them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public TextureFormat format { get; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge pixel; Unity clamps or repeats
		/// them according to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, pixels.Length);
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			}
			return block;
		}

		// Nothing to upload: the pixels stay in memory.
		public void Apply()
		{
		}

		// Nothing to decode: the size is not read from the image.
		public bool LoadImage(byte[] data)
		{
			// Any non-empty array gives true, even if it is not an image; Unity returns false for
			// data it cannot load.
			return data != null && data.Length > 0;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader of that name; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		// A blank material for the engine's asset placeholders.
		internal Material() : this((Shader)null)
		{
		}

		public Color color
		{
			get => GetColor("_Color");
			set => SetColor("_Color", value);
		}

		public void SetColor(string propertyName, Color color) => properties[propertyName] = color;
		public Color GetColor(string propertyName) => properties.TryGetValue(propertyName, out object v) && v is Color c ? c : Color.white;
		public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
		public float GetFloat(string propertyName) => properties.TryGetValue(propertyName, out object v) && v is float f ? f : 0f;
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public int priority { get; set; } = 128;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop; in Unity it turns false when a clip that does not loop
		/// ends.
		/// </summary>
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}

	public class AnimationClip : Object
	{
	}

	// No clip is sampled, so there is no play state to rewind.
	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; } = new AnimationClip { name = "" };
		public WrapMode wrapMode { get; set; }

		public void Rewind()
		{
		}
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	// Evaluates linearly between keys and holds the end values outside them.
	public class AnimationCurve
	{
		readonly List<Keyframe> list = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe key in keys)
			{
				AddKey(key);
			}
		}

		public Keyframe[] keys => list.ToArray();
		public Keyframe this[int index] => list[index];

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < list.Count && list[i].time < key.time)
			{
				i++;
			}
			if (i < list.Count && list[i].time == key.time)
			{
				return -1;
			}
			list.Insert(i, key);
			return i;
		}

		public float Evaluate(float time)
		{
			if (list.Count == 0)
			{
				return 0f;
			}
			if (time <= list[0].time)
			{
				return list[0].value;
			}
			for (int i = 1; i < list.Count; i++)
			{
				if (time <= list[i].time)
				{
					Keyframe a = list[i - 1], b = list[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return list[list.Count - 1].value;
		}

		// The evaluation is linear: there are no tangents to smooth.
		public void SmoothTangents(int index, float weight)
		{
		}
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
	}

	public class ParticleRenderer : Renderer
	{
	}

	public class ParticleAnimator : Component
	{
	}

	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public int particleCount { get; private set; }

		public void Emit() => particleCount++;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		/// <summary>
		/// particleCount only grows; in Unity it falls as particles die.
		/// </summary>
		public void Emit(int count) => particleCount += count;
	}

	public class ScriptableObject : Object
	{
		// Like the engine, calls the new object's OnEnable.
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			for (Type t = type; t != null; t = t.BaseType)
			{
				// Only OnEnable is called; Unity also calls Awake on a new instance.
				MethodInfo onEnable = t.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (onEnable != null)
				{
					onEnable.Invoke(instance, null);
					break;
				}
			}
			return instance;
		}
	}
}
