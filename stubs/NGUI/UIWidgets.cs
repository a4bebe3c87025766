// Part of the replacement for the NGUI widget library: widgets, atlases, fonts, panels and the root (state only, no drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	protected bool mChanged = true;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	/// <summary>Size in units of the widget's scale; a label counts its lines.</summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	public void MarkAsChanged() { mChanged = true; }

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public static int DeltaScaleFont;
	public Effect effectStyle;
	public int lineWidth;
	/// <summary>Set by code only (not kept by copies), as is eventReciever.</summary>
	public UIFont font { get; set; }
	/// <summary>Gets functionNameOnRecalc(label) on the frame after the text changed.</summary>
	public Transform eventReciever { get; set; }
	public string functionNameOnRecalc;
	[SerializeField] string mText = string.Empty;
	[SerializeField] int mLocaleID;

	public string text
	{
		get { return mText; }
		set
		{
			string t = value ?? string.Empty;
			if (mText == t) return;
			mText = t;
			mChanged = true;
		}
	}

	/// <summary>Setting the id shows that locale text.</summary>
	public int LocaleID
	{
		get { return mLocaleID; }
		set { mLocaleID = value; UpdateLocale(); }
	}

	public void UpdateLocale()
	{
		if (mLocaleID != 0) text = Locale.GetText(mLocaleID);
	}

	public override Vector2 relativeSize { get { return new Vector2(1f, mText.Split('\n').Length); } }

	void Update()
	{
		if (!mChanged) return;
		mChanged = false;
		if (eventReciever != null && !string.IsNullOrEmpty(functionNameOnRecalc))
			eventReciever.SendMessage(functionNameOnRecalc, this, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	public string spriteName;
	public string bkp_spriteName = string.Empty;
	public string mAtlasName = string.Empty;
	public Vector2 customPivot;

	/// <summary>Set by code only (not kept by copies).</summary>
	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; mAtlasName = value != null ? value.name : string.Empty; }
	}

	public UIAtlas.Sprite sprite { get { return mAtlas != null ? mAtlas.GetSprite(spriteName) : null; } }

	/// <summary>The sprite's name in its atlas.</summary>
	public string TextureName
	{
		get { return spriteName; }
		set { spriteName = value; }
	}

	public void UpdateUVs(bool force) { MarkAsChanged(); }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UIAtlas.Sprite s = sprite;
		if (s != null) transform.localScale = new Vector3(s.outer.width, s.outer.height, 1f);
	}
}

public class UISlicedSprite : UISprite
{
}

public class UITiledSprite : UISlicedSprite
{
}

public class UIFilledSprite : UISprite
{
	public enum FillDirection { Horizontal, Vertical }

	public FillDirection fillDirection = FillDirection.Horizontal;
	public float fillAmount = 1f;
	public bool invert;
}

public class UITexture : UIWidget
{
	public Material material;
	/// <summary>Raised (sender = this texture) once the texture named by TextureName is in place.</summary>
	public EventHandler m_EventTextureLoad;
	public bool m_UseAutoPixelPerfect;
	public bool useMaxHeight;
	public float maxHeight;
	public float maxWidth;
	public bool useScaleCoeff;
	public float scaleCoeff = 1f;
	[SerializeField] string mTextureName;
	bool mLoad;

	/// <summary>Loads on the next frame: no art is shipped, so the texture is a blank placeholder under that name.</summary>
	public string TextureName
	{
		get { return mTextureName; }
		set { mTextureName = value; mLoad = true; }
	}

	// A texture named in the view loads once it is in the scene.
	void Start()
	{
		if (!string.IsNullOrEmpty(mTextureName)) mLoad = true;
	}

	void Update()
	{
		if (!mLoad) return;
		mLoad = false;
		if (material == null) material = new Material(Shader.Find("Unlit/Transparent Colored"));
		Texture2D tex = new Texture2D(1, 1);
		tex.name = mTextureName;
		material.mainTexture = tex;
		if (m_UseAutoPixelPerfect) MakePixelPerfect();
		if (m_EventTextureLoad != null) m_EventTextureLoad(this, EventArgs.Empty);
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = material != null ? material.mainTexture : null;
		if (tex == null) return;
		Vector3 scale = new Vector3(tex.width, tex.height, 1f);
		if (useScaleCoeff) scale = new Vector3(scale.x * scaleCoeff, scale.y * scaleCoeff, 1f);
		if (useMaxHeight)
		{
			if (maxHeight > 0f && scale.y > maxHeight) scale = new Vector3(scale.x * maxHeight / scale.y, maxHeight, 1f);
			if (maxWidth > 0f && scale.x > maxWidth) scale = new Vector3(maxWidth, scale.y * maxWidth / scale.x, 1f);
		}
		transform.localScale = scale;
	}
}

public class UIAtlas : MonoBehaviour
{
	public enum Coordinates { Pixels, TexCoords }

	public class Sprite
	{
		public string name;
		public Rect outer;
		public Rect inner;
	}

	public Material spriteMaterial;
	public Coordinates coordinates = Coordinates.Pixels;
	public List<Sprite> spriteList = new List<Sprite>();

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public Sprite GetSprite(string name)
	{
		foreach (Sprite s in spriteList)
			if (s.name == name) return s;
		return null;
	}

	public List<string> GetListOfSprites()
	{
		List<string> names = new List<string>();
		foreach (Sprite s in spriteList) names.Add(s.name);
		return names;
	}
}

public class UIFont : MonoBehaviour
{
	public int horizontalSpacing;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	public bool CheckVisibility;
}

public class UIRoot : MonoBehaviour
{
	/// <summary>Screen pixels to UI units: manualHeight UI units span the screen height.</summary>
	public static float coeff = 1f;
	public int manualHeight = 480;

	void Update()
	{
		if (Screen.height > 0) coeff = (float)manualHeight / Screen.height;
	}
}
